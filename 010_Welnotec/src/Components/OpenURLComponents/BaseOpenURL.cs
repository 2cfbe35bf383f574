/*
 * Stores designer settings for opening a URL: either a fixed URL, optionally relative to a base,
 * or one taken from a named data item, plus the window's height, width and chrome flag.
 * DataNameRequired switches between the two sources, and the visibility attributes of DataName,
 * URL and RelativeToBaseURL are keyed to it. Every setter returns early on an unchanged value and
 * otherwise raises a change notification under the property's own name.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components.OpenURLComponents
{
    public abstract class BaseOpenURL<T> : ContentBase<T>
    {
        private bool dataNameRequired;
        private string dataName;

        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        [PropertyClassification(2, "Data Name", new[] { "Data" })]
        public string DataName
        {
            get
            {
                // Never returns null; an unset name reads as an empty string.
                return dataName ?? string.Empty;
            }
            set 
            {
                // The comparison goes through the getter, so assigning null while the name is
                // empty returns early. Any null that gets past this check is stored as an empty
                // string.
                if (DataName == value) return;

                this.dataName = value ?? string.Empty;
                this.OnPropertyChanged("DataName");
            }
        }

        

        [WritableValue]
        [PropertyClassification(1, "URL from Data Name", new[] { "Data" })]
        public bool DataNameRequired
        {
            get
            {
                return dataNameRequired;
            }
            set
            {
                if (dataNameRequired == value) return;

                dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
            }

        }

        private string url;
        /// <summary>
        /// Keyed to DataNameRequired like DataName, but with the last flag true instead of false.
        /// RelativeToBaseURL uses the same pair of flags.
        /// </summary>
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        [WritableValue]
        [PropertyClassification(0, "URL", new[] { "URL Information" })]
        public string URL
        {
            get
            {
                return url;
            }
            set
            {
                if (url == value) return;

                url = value;
                OnPropertyChanged("URL");
            }
        }

        private bool isRelativeToBaseURL = false;
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        [WritableValue]
        [PropertyClassification(1, "Is Relative To Base", new[] { "URL Information" })]
        public bool RelativeToBaseURL 
        { 
            get
            {
                return isRelativeToBaseURL;
            }
            set
            {
                if (isRelativeToBaseURL == value) return;
                isRelativeToBaseURL = value;
                OnPropertyChanged("RelativeToBaseURL");
            }
        }

        /* *******  Browser Window Information *********/
        private int height = 600;
        /// <summary>
        /// The window starts at a height of 600 and a width of 800. Neither setter checks the
        /// range, so zero or negative values are stored as given.
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Window Height", new[] { "Browser Window Information" })]
        public int Height
        {
            get 
            {
                return height;
            }
            set
            {
                if (height == value) return;

                height = value;
                OnPropertyChanged("Height");
            }
        }

        private int width = 800;
        [WritableValue]
        [PropertyClassification(2, "Window width", new[] { "Browser Window Information" })]
        public int Width
        {
            get
            {
                return width;
            }
            set
            {
                if (width == value) return;
                width = value;
                OnPropertyChanged("Width");
            }
        }

        private bool isChromeless = false;
        [PropertyClassification(3, "Is Chromeless", new[] { "Browser Window Information" })]
        [WritableValue]
        public bool IsChrome
        {
            get { return isChromeless; }
            set
            {
                if (isChromeless == value) return;

                this.isChromeless = value;
                this.OnPropertyChanged("IsChrome");
            }
        }

       
    }
}
