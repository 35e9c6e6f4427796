/*
 * Abstract Prism view models that hold the scan source settings a view binds to, from output
 * format and PDF options up to the brightness, contrast and DesiredX and DesiredY values of feeder
 * and flatbed sources. Every settable property goes through SetProperty, which stores the value
 * and raises PropertyChanged only when it differs from the current one. Derived classes fill in
 * the limits and steps through protected setters and implement Apply.
 */
using Prism.Mvvm;
using System.Collections.Generic;


namespace DocumentScanner
{
    internal abstract class SourceConfigViewModel : BindableBase
    {
        bool _saveAsPDF;

        /// <summary>
        /// Gets or sets a value indicating whether to save as PDF.
        /// </summary>
        /// <value>
        ///   <c>true</c> if save as PDF; otherwise, <c>false</c>.
        /// </value>
        public bool SaveAsPDF
        {
            get { return _saveAsPDF; }
            set
            {
                SetProperty(ref _saveAsPDF, value);
            }
        }

        /// <summary>
        /// Starts at default(Format) until a format is assigned; nothing here picks one from
        /// Formats.
        /// </summary>
        Format selectedFormat;

        /// <summary>
        /// Gets or sets the <see cref="Format"/> that the captured image should be saved as.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public Format Format
        {
            get { return selectedFormat; }
            set
            {
                SetProperty(ref selectedFormat, value);
            }
        }

        /// <summary>
        /// Gets the available <see cref="Format"/> to choose from.
        /// </summary>
        /// <value>
        /// The formats.
        /// </value>
        public List<Format> Formats
        {
            get { return allFormats; }
        }

        /// <summary>
        /// One static list backs Formats for every instance, and Formats returns that list itself,
        /// so adding or removing an entry through any view model changes the choices that all of
        /// them offer.
        /// </summary>
        static List<Format> allFormats = new List<Format>()
        {
            Format.Jpeg,
            Format.Png,
            Format.Bmp,
            Format.Tiff,
            Format.Pdf,
        };

        bool _showPDFControls;
        /// <summary>
        /// Gets or sets a value indicating whether [show PDF controls].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show PDF controls]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPDFControls
        {
            get { return _showPDFControls; }
            set
            {
                SetProperty(ref _showPDFControls, value);
            }
        }

        /// <summary>
        /// Applies the changes to the scanner device.
        /// </summary>
        public abstract void Apply();
    }

    /// <summary>
    /// Adds nothing to the base class; a derived class still has to implement Apply.
    /// </summary>
    internal abstract class AutoConfigViewModel : SourceConfigViewModel
    {
    }

    /// <summary>
    /// CanAutoDetectPageSize can be set only by a derived class, and the AutoDetectPageSize setter
    /// does not read it, so the setter accepts true either way.
    /// </summary>
    internal abstract class FeederConfigViewModel : SourceConfigViewModel
    {
        public bool CanAutoDetectPageSize
        {
            get;
            protected set;
        }

        bool autoDetectPageSize;

        public bool AutoDetectPageSize
        {
            get { return autoDetectPageSize; }

            set
            {
                SetProperty(ref autoDetectPageSize, value);
            }
        }

        int brightness;

        /// <summary>
        /// The setter stores any int without checking MinBrightness, MaxBrightness or
        /// BrightnessStep; the same holds for Contrast, DesiredX and DesiredY against their own
        /// limits.
        /// </summary>
        public int Brightness
        {
            get { return brightness; }

            set
            {
                SetProperty(ref brightness, value);
            }
        }

        /// <summary>
        /// Step values are uint, so a step cannot be negative, while the Min and Max limits are
        /// signed.
        /// </summary>
        public uint BrightnessStep
        {
            get;
            protected set;
        }

        public int MinBrightness
        {
            get;
            protected set;
        }

        public int MaxBrightness
        {
            get;
            protected set;
        }

        int contrast;

        public int Contrast
        {
            get { return contrast; }

            set
            {
                SetProperty(ref contrast, value);
            }
        }

        public uint ContrastStep
        {
            get;
            protected set;
        }

        public int MinContrast
        {
            get;
            protected set;
        }

        public int MaxContrast
        {
            get;
            protected set;
        }

        float desiredX;

        public float DesiredX
        {
            get { return desiredX; }

            set
            {
                SetProperty(ref desiredX, value);
            }
        }

        public float MinX
        {
            get;
            protected set;
        }

        public float MaxX
        {
            get;
            protected set;
        }

        float desiredY;

        public float DesiredY
        {
            get { return desiredY; }

            set
            {
                SetProperty(ref desiredY, value);
            }
        }

        public float MinY
        {
            get;
            protected set;
        }

        public float MaxY
        {
            get;
            protected set;
        }
    }

    /// <summary>
    /// Repeats the feeder's brightness, contrast, DesiredX and DesiredY members as separate
    /// declarations, without the page size detection pair; the two classes share no base beyond
    /// SourceConfigViewModel, so code that handles both must treat them separately.
    /// </summary>
    internal abstract class FlatbedConfigViewModel : SourceConfigViewModel
    {
        int brightness;

        /// <summary>
        /// As in the feeder class, the setter does not check the limits below.
        /// </summary>
        public int Brightness
        {
            get { return brightness; }

            set
            {
                SetProperty(ref brightness, value);
            }
        }

        public uint BrightnessStep
        {
            get;
            protected set;
        }

        public int MinBrightness
        {
            get;
            protected set;
        }

        public int MaxBrightness
        {
            get;
            protected set;
        }

        int contrast;

        public int Contrast
        {
            get { return contrast; }

            set
            {
                SetProperty(ref contrast, value);
            }
        }

        public uint ContrastStep
        {
            get;
            protected set;
        }

        public int MinContrast
        {
            get;
            protected set;
        }

        public int MaxContrast
        {
            get;
            protected set;
        }

        float desiredX;

        public float DesiredX
        {
            get { return desiredX; }

            set
            {
                SetProperty(ref desiredX, value);
            }
        }

        public float MinX
        {
            get;
            protected set;
        }

        public float MaxX
        {
            get;
            protected set;
        }

        float desiredY;

        public float DesiredY
        {
            get { return desiredY; }

            set
            {
                SetProperty(ref desiredY, value);
            }
        }

        public float MinY
        {
            get;
            protected set;
        }

        public float MaxY
        {
            get;
            protected set;
        }
    }
}
