/*
 * Data template selector for scan sources; SelectTemplate checks whether the container is a
 * FrameworkElement but returns null for every item, so it chooses no template.
 */
using System.Windows;
using System.Windows.Controls;
namespace DocumentScanner
{
    internal class ScanSourceTemplateSelector : DataTemplateSelector
    {
        public ScanSourceTemplateSelector() 
        {
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
            }

            return null;
        }
    }
}
