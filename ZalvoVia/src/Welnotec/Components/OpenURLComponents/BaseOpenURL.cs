/*
 * Supplies a URL for a form component that opens a browser window, together with the window's size
 * and chrome setting. The URL comes either from a fixed designer setting or from flow data under
 * DataName. DataNameRequired switches between the two modes: it decides which properties the
 * designer shows, whether InputData declares a string input, and which source ConsumeData copies
 * into ConsumeDataReturnValue.
 */
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components.OpenURLComponents
{
    public abstract class BaseOpenURL<T> : ContentBase<T>, ISilverFormDataConsumer
    {
        /// <summary>
        /// Default window size of 800 wide by 600 high, used until the designer sets other values.
        /// </summary>
        private int height = 600;
        private int width = 800;
        private bool isRelativeToBaseURL = false;
        private bool isChromeless = false;

        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        [PropertyClassification(2, "Data Name", new string[] {"Data"})]
        public string DataName {
            // The getter never returns null, and the setter compares against the getter. So
            // assigning null while the name is empty, or empty while it is null, raises no change.
            get { return dataName ?? string.Empty; }
            set
            {
                if (this.DataName == value)
                    return;
                this.dataName = value ?? string.Empty;
                this.OnPropertyChanged(nameof(DataName));
            }
        }

        private string dataName;

        [WritableValue]
        [PropertyClassification(1, "URL from Data Name", new string[] {"Data"})]
        public bool DataNameRequired {
            get {
                return this.dataNameRequired;
            }
            set {
                if (this.dataNameRequired == value)
                    return;
                this.dataNameRequired = value;
                this.OnPropertyChanged(nameof (DataNameRequired));
            }
        }

        private bool dataNameRequired;

        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        [PropertyClassification(0, "URL", new string[] {"URL Information"})]
        public string URL {
            get {
                return this.url;
            }
            set {
                if (url == value)
                    return;
                this.url = value;
                this.OnPropertyChanged(nameof(URL));
            }
        }

        private string url;

        [PropertyClassification(1, "Is Relative To Base", new string[]{"URL Information"})]
        [WritableValue]
        [PropertyHiddenByValue("DataNameRequired", true, true)]
        public bool RelativeToBaseURL {
            get {
                return this.isRelativeToBaseURL;
            }
            set {
                if (this.isRelativeToBaseURL == value)
                    return;
                this.isRelativeToBaseURL = value;
                this.OnPropertyChanged(nameof(RelativeToBaseURL));
            }
        }

        [PropertyClassification(1, "Window Height", new string[]{"Browser Window Information"})]
        [WritableValue]
        public int Height {
            get {
                return this.height;
            }
            set {
                if (this.height == value)
                    return;
                this.height = value;
                this.OnPropertyChanged(nameof(Height));
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Window width", new string[]{"Browser Window Information"})]
        public int Width {
            get {
                return this.width;
            }
            set {
                if (this.width == value)
                    return;
                this.width = value;
                this.OnPropertyChanged(nameof(Width));
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Is Chromeless",new string[]{"Browser Window Information"})]
        public bool IsChrome {
            // IsChrome reads and writes the isChromeless field, which the designer shows under the
            // label "Is Chromeless".
            get {
                return this.isChromeless;
            }
            set {
                if (this.isChromeless == value)
                    return;
                this.isChromeless = value;
                this.OnPropertyChanged(nameof(IsChrome));
            }
        }

        #region IDataConsumers

        public object ConsumeDataReturnValue {
            get;
            set;
        }

        public void ConsumeData(IDictionary<string, object> data) 
        {
            // In data-name mode the fixed URL and the relative flag are cleared first. Each setter
            // raises a change only when its value actually differs.
            if (this.dataNameRequired)
            {
                this.URL = string.Empty;
                this.RelativeToBaseURL = false;
                // The value is taken through ToString, so any type in the data becomes a URL
                // string. A null value or a missing key sets it to an empty string.
                if (data.ContainsKey(this.DataName))
                {
                    object obj = data[this.DataName];
                    this.ConsumeDataReturnValue = obj != null ? obj.ToString() : string.Empty;
                }
                else
                {
                    this.ConsumeDataReturnValue = string.Empty;
                }
            }
            else
            {
                // In fixed mode the configured URL is returned as is, possibly null.
                // RelativeToBaseURL is not applied here.
                this.ConsumeDataReturnValue = this.URL;
            }
        }

        public DataDescription[] InputData {
            get {
                // A string input is declared only in data-name mode and only when a name is set;
                // in every other case the result is null.
                if (!string.IsNullOrEmpty(this.DataName) && this.dataNameRequired)
                    return new DataDescription[1] {
                        new DataDescription((DecisionsType) typeof (string),
                            this.dataName, false, false, true)
                    };
                return null;
            }
        }
        #endregion

    }
}
