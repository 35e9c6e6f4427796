/*
 * Code-behind for a user control whose markup holds only an empty Grid; the constructor just loads
 * that markup.
 */
using System.Windows.Controls;

namespace DocumentScanner
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
