/*
 * A writable tab page description holding a header and an internal page id, raising
 * PropertyChanged when the header changes.
 */
using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Designers.Forms.Containers
{
    [Writable]
    public sealed class TabPageInformation : INotifyPropertyChanged
    {
        [PropertyHidden]
        internal string PageId { get; private set; }

        private string header = string.Empty;

        public TabPageInformation()
        {
            this.PageId = string.Empty;
        }

        [WritableValue]
        public string Header
        {
            // A null header reads as empty, so callers never get null.
            get { return header ?? string.Empty; }
            set
            {
                // Compares the raw field, so assigning the current text, or null when it is null,
                // raises nothing.
                if (header == value) return;

                this.header = value;
                OnPropertyChanged("Header");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Null, empty or whitespace headers display as "n/a".
            return string.IsNullOrWhiteSpace(header) ? "n/a" : header;
        }
    }
}
