/*
 * Holds design settings for a contact editor control: a read-only flag, plus a contact reference
 * that is either a fixed ReferenceID or a string taken from flow data under DataName, with
 * DataNameRequired choosing between them. InputData declares that string input only in data-name
 * mode. GetElementUsages reports a fixed ReferenceID as a linked element with the Contact role.
 * Each setter stores its value and then calls OnPropertyChanged with its property name.
 */
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.Design;

namespace Welnotec.Components
{
    public class SilverContactEditor : ContentBase<object>, ISilverFormDataConsumer, IDataConsumer, IElementLinkProvider
    {
        /// <summary>
        /// Starts in data-name mode, so a new control asks for a flow input named by DataName.
        /// </summary>
        private bool dataNameRequired = true;


        #region Properties

        [PropertyClassification(0, "Reference ID from Data Name", new string[] { "Data" })]
        [WritableValue]
        public bool DataNameRequired
        {
            get
            {
                return dataNameRequired;
            }
            set
            {
                dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
            }
        }

        private string referenceID;
        [PropertyClassification(1, "Reference ID", new string[] { "Data" })]
        [WritableValue]
        [BooleanPropertyHidden("DataNameRequired", true)]
        public string ReferenceID
        {
            get
            {
                return referenceID;
            }
            set
            {
                referenceID = value;
                OnPropertyChanged("ReferenceID");
            }
        }

        private string dataName;
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        [WritableValue]
        [BooleanPropertyHidden("DataNameRequired", false)]
        public string DataName
        {
            get
            {
                // The getter reports "ReferenceID" until a name is set. The setter turns null into
                // an empty string, so once a value is assigned the default no longer applies, and
                // an empty name turns the input off.
                return dataName ?? "ReferenceID";
            }
            set
            {
                dataName = value ?? string.Empty;
                OnPropertyChanged("DataName");
            }
        }

        private bool isReadonly;
        [PropertyClassification(3, "Read Only", new string[] { "Data" })]
        [WritableValue]
        public bool IsReadonly
        {
            get
            {
                return isReadonly;
            }
            set
            {
                isReadonly = value;
                OnPropertyChanged("IsReadonly");
            }
        }

        #endregion

        #region IElementLinkProvider Members

        public ElementUsageData[] GetElementUsages()
        {
            // A blank or whitespace ID gives null rather than an empty array; this check does not
            // look at DataNameRequired.
            if (!string.IsNullOrWhiteSpace(ReferenceID))
                return new ElementUsageData[]
                {
                    new ElementUsageData()
                    {
                        ToEntityId = ReferenceID,
                        Role = "Contact"
                    }
                };

            return null;
        }

        #endregion
        #region IDataConsumer Members

        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, object> data)
        {

        }

        public DataDescription[] InputData
        {
            get
            {
                // DataName never returns null, so only an explicitly empty name suppresses the
                // input. The description below uses the getter, so the default name applies
                // while no name is set.
                if (DataNameRequired && !string.IsNullOrEmpty(DataName))
                {
                    // The input is a single string that is not a list.
                    return new DataDescription[] 
                    { 
                     new DataDescription(new DecisionsNativeType(typeof(string)), DataName, false, false, true) 
                     };
                }
                else return null;
            }
        }

        #endregion
    }
}
