/*
 * Holds three boolean designer settings for a document part, SpecifyTitle, SpecifyDescription and
 * ExistingDocuments, all false until set and saved as writable values.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page
{
    public class AddDocumentPart : SilverPart
    {
        private bool specifyTitle;
        [WritableValue]
        [PropertyClassification(0, "Specify Title", new[] {"Document"})]
        public bool SpecifyTitle {
            get {
                return this.specifyTitle;
            }
            set {
                // Every assignment raises a change notification, even an unchanged one, because
                // none of the three setters compares the old value with the new one.
                this.specifyTitle = value;
                this.OnPropertyChanged("SpecifyTitle");
            }
        }

        private bool specifyDescription;
        [WritableValue]
        [PropertyClassification(1, "Specify Description", new[] {"Document"})]
        public bool SpecifyDescription {
            get {
                return this.specifyDescription;
            }
            set {
                this.specifyDescription = value;
                this.OnPropertyChanged("SpecifyDescription");
            }
        }

        private bool existingDocuments;
        [WritableValue]
        [PropertyClassification(2, "Existing Documents", new[] {"Document"})]
        public bool ExistingDocuments {
            get {
                return this.existingDocuments;
            }
            set {
                this.existingDocuments = value;
                this.OnPropertyChanged("ExistingDocuments");
            }
        }


    }
}
