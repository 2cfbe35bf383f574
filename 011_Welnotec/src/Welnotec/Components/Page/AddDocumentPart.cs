/*
 * Settings for a document part, held as three independent flags: SpecifyTitle, SpecifyDescription
 * and ExistingDocuments. Each setter stores the value and calls OnPropertyChanged with the
 * property name on every assignment, whether or not the value changed.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    public class AddDocumentPart : SilverPart
    {
        [PropertyClassification(0, "Specify Title", "Document")]
        [WritableValue]
        public bool SpecifyTitle
        {
            get { return specifyTitle; }
            set
            {
                specifyTitle = value;
                OnPropertyChanged("SpecifyTitle");
            }
        }

        [PropertyClassification(1, "Specify Description", "Document")]
        [WritableValue]
        public bool SpecifyDescription
        {
            get { return specifyDescription; }
            set
            {
                specifyDescription = value;
                OnPropertyChanged("SpecifyDescription");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Existing Documents", "Document")]
        public bool ExistingDocuments
        {
            get { return existingDocuments; }
            set
            {
                existingDocuments = value;
                OnPropertyChanged("ExistingDocuments");
            }
        }

        /// <summary>
        /// All three flags default to false, because the fields have no initializers.
        /// </summary>
        private bool specifyTitle;
        private bool specifyDescription;
        private bool existingDocuments;
    }
}
