/*
 * Describes a contact form element linked to one contact, either by a fixed reference ID set at
 * design time or by a named string data item supplied at run time. DataNameRequired picks the
 * mode. InputData declares the named input only in the data-name mode, while GetElementUsages
 * reports a link whenever a reference ID is present.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Data.ADOHelpers;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.InteropLink;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage;
using Decisions.DatabaseHelpers;

namespace Welnotec.Components
{
    public class SilverContactEditor : ContentBase<object>, ISilverFormDataConsumer, IElementLinkProvider
    {
        /// <summary>
        /// Defaults to true, so a new element declares an input named ReferenceID until configured
        /// otherwise.
        /// </summary>
        private bool dataNameRequired = true;
        private string referenceID;
        private string dataName;
        private bool isReadonly;

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get {
                // Both checks are needed: DataName falls back to "ReferenceID" only while it has
                // never been set. Setting it to null or empty stores an empty string, and then no
                // input is declared.
                if (this.DataNameRequired && !string.IsNullOrEmpty(this.DataName))
                    return new DataDescription[1]
                    {
                        new DataDescription((DecisionsNativeType)typeof (string), this.DataName, false, false, true)
                    };
                else
                    return null;
            }
        }
        
        [WritableValue]
        [PropertyClassification(0, "Reference ID from Data Name", new string[]{"Data"})]
        public bool DataNameRequired
        {
            get { return dataNameRequired; }
            set 
            {
                dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
            }
        }

        [WritableValue]
        [BooleanPropertyHidden("DataNameRequired", true)]
        [PropertyClassification(1, "Reference ID", new string[] { "Data" })]
        public string ReferenceID 
        {
            get 
            {
                return this.referenceID;
            }
            set 
            {
                this.referenceID = value;
                OnPropertyChanged("ReferenceID");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        [BooleanPropertyHidden("DataNameRequired", false)]
        public string DataName {
            get {
                return this.dataName ?? "ReferenceID";
            }
            set {
                this.dataName = value ?? string.Empty;
                this.OnPropertyChanged("DataName");
            }
        }

        [PropertyClassification(3, "Read Only", new string[] { "Data" })]
        [WritableValue]
        public bool IsReadonly {
            get {
                return this.isReadonly;
            }
            set {
                this.isReadonly = value;
                this.OnPropertyChanged("IsReadonly");
            }
        }
       
        public ElementUsageData[] GetElementUsages()
        {
            // Depends only on ReferenceID, not on DataNameRequired. A null, empty or whitespace ID
            // reports no usage and returns null rather than an empty array.
            if (!string.IsNullOrWhiteSpace(ReferenceID))
                return new ElementUsageData[1]{ new ElementUsageData() { ToEntityId = this.ReferenceID, Role = "Contact"} };
            return null;
        }
    }
}
