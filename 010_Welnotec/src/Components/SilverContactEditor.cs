/*
 * Configures a contact editor control that locates its contact either through a data name or
 * through a fixed reference ID. DataNameRequired, which starts true, switches between the two, and
 * each setter stores its value and raises a change notification.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor;

namespace Welnotec.Components
{
    public class SilverContactEditor : ContentBase<object>
    {
        private bool dataNameRequired = true;
        [PropertyClassification(0, "Reference ID from Data Name", new string[] { "Data" })]
        [WritableValue]
        public bool DataNameRequired { get => dataNameRequired; set { dataNameRequired = value; OnPropertyChanged(nameof(DataNameRequired)); } }


        /// <summary>
        /// Kept independently of DataName; neither setter clears the other, so both values survive
        /// a switch of DataNameRequired.
        /// </summary>
        private string referenceID;
        [PropertyClassification(1, "Reference ID", new string[] { "Data" })]
        [BooleanPropertyHidden(nameof(DataNameRequired), true)]
        [WritableValue]
        public string ReferenceID
        {
            get => referenceID;
            set
            {
                referenceID = value;
                OnPropertyChanged(nameof(ReferenceID));
            }
        }

        private string dataName;
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        [BooleanPropertyHidden(nameof(DataNameRequired), false)]
        [WritableValue]
        public string DataName
        {
            // Reads return "ReferenceID" while the field is null. The setter stores null as an
            // empty string, so after null is assigned the getter returns "" instead.
            get => dataName ?? "ReferenceID";
            set
            {
                dataName = value ?? "";
                OnPropertyChanged(nameof(DataName));
            }
        }

        private bool isReadonly;
        [PropertyClassification(3, "Read Only", new string[] { "Data" })]
        [WritableValue]
        public bool IsReadonly
        {
            get => isReadonly;
            set
            {
                isReadonly = value;
                OnPropertyChanged(nameof(IsReadonly));
            }
        }
    }
}
