/*
 * Base for form components that hold settings for opening a URL in a window of a set width and
 * height. The URL is either typed in the designer, optionally relative to a base address, or taken
 * at run time from form data under DataName when DataNameRequired is set. ConsumeData applies
 * incoming data, and InputData declares the matching string input. Each setter raises a
 * property-changed notification only when the value actually changes.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using Welnotec.Designers.Forms.Editors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welnotec.Components.OpenURLComponents
{
    public abstract class BaseOpenURL<T> : ContentBase<T>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataConsumer
    {
        private string dataName;
        private bool dataNameRequired;
        private string url;
        /// <summary>
        /// The default window size is 800 wide by 600 high.
        /// </summary>
        private int height = 600;
        private int width = 800;
        private bool isRelativeToBaseURL = false;
        private bool isChromeless = false;

        [PropertyClassification((int)2.0, "Data Name", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, isHidden: false)]
        public string DataName
        {
            // Never returns null, so ConsumeData always passes a real key to ContainsKey; an unset
            // name reads as empty.
            get { return (dataName ?? String.Empty); }
            set
            {
                // The value is compared against the getter, so assigning null while the name is
                // empty counts as no change and raises nothing. A stored null becomes empty.
                if (DataName == value)
                    return;

                dataName = value ?? String.Empty;

                OnPropertyChanged("DataName");
            }
        }

        [WritableValue]
        [PropertyClassification((int)1.0, "URL from Data Name", "Data")]
        public bool DataNameRequired
        {
            get { return dataNameRequired; }
            set
            {
                if (dataNameRequired == value)
                    return;

                dataNameRequired = value;

                OnPropertyChanged("DataNameRequired");
            }
        }

        [PropertyClassification((int)0, "URL", "URL Information")]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true)]
        public string URL
        {
            get { return url; }
            set
            {
                if (url == value)
                    return;

                url = value;

                OnPropertyChanged("URL");
            }
        }

        [WritableValue]
        [PropertyClassification((int)1.0, "Is Relative To Base", "URL Information")]
        [PropertyHiddenByValue("DataNameRequired", true)]
        public bool RelativeToBaseURL
        {
            get { return isRelativeToBaseURL; }
            set
            {
                if (isRelativeToBaseURL == value)
                    return;

                isRelativeToBaseURL = value;

                OnPropertyChanged("RelativeToBaseURL");
            }
        }

        [WritableValue]
        [PropertyClassification((int)1.0, "Window Height", "Browser Window Information")]
        public int Height
        {
            get { return height; }
            set
            {
                if (height == value)
                    return;

                height = value;

                OnPropertyChanged("Height");
            }
        }

        [WritableValue]
        [PropertyClassification((int)2.0, "Window width", "Browser Window Information")]
        public int Width
        {
            get { return width; }
            set
            {
                if (width == value)
                    return;

                width = value;

                OnPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Backed by isChromeless, with notifications raised under the name IsChrome.
        /// </summary>
        [PropertyClassification((int)3.0, "Is Chromeless", "Browser Window Information")]
        [WritableValue]
        public bool IsChrome
        {
            get { return isChromeless; }
            set
            {
                if (isChromeless == value)
                    return;

                isChromeless = value;

                OnPropertyChanged("IsChrome");
            }
        }

        public void ConsumeData(IDictionary<string, object> data)
        {
            // Runs even when DataNameRequired is false; a matching key still replaces URL. A null
            // value clears URL when it comes from data, and otherwise leaves it as it was.
            if (data.ContainsKey(DataName))
            {
                // Non-null values of any type are stored through ToString. Example: DataName
                // Target with data {Target: 42} sets URL to "42".
                object val = data[DataName];
                if (val != null)
                    URL = val.ToString();
                else if (dataNameRequired)
                    URL = String.Empty;
            }
        }

        /// <summary>
        /// Declares one required string input named DataName only when DataNameRequired is set and
        /// the name is non-empty, which is the mode in which ConsumeData supplies URL from data;
        /// otherwise returns null.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                if (!String.IsNullOrEmpty(DataName) && dataNameRequired)
                    return new DataDescription[] {
                            new DataDescription(typeof(string), dataName, false, false, true)
                        };

                return null;
            }
        }
    }
}
