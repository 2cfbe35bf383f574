/*
 * Form component that shows an entity chosen by a type name and an ID. Each of the two values is
 * either fixed at design time, when its Static flag is set, or taken from a named entry in the
 * form data. InputData declares the entries that are needed. ConsumeData then reads them, updates
 * EntityID and EntityTypeName, and sets ConsumeDataReturnValue only when both values are present.
 * GetElementUsages reports the current ID as a usage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public class SilverEntityViewer : ContentBase<object>, ISilverFormDataConsumer
    {
        /// <summary>
        /// These hold keys into the data dictionary passed to ConsumeData, not the entity values
        /// themselves.
        /// </summary>
        private string entityTypeDataName;
        private string entityIdDataName;

        private string entityID;
        private string entityTypeName;
        private bool staticEntityType = false;
        private bool staticEntityID = false;
        
        [WritableValue]
        [PropertyClassification(0, "Static Entity Type", new string[] { "Data" })]
        public bool StaticEntityType
        {
            get { return staticEntityType; }
            set
            {
                staticEntityType = value;
                OnPropertyChanged("StaticEntityType");
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Static Entity ID", new string[] { "Data" })]
        public bool StaticEntityID
        {
            get { return staticEntityID; }
            set
            {
                staticEntityID = value;
                OnPropertyChanged("StaticEntityID");
            }
        }
        [PropertyHiddenByValue("StaticEntityType", true)]
        [WritableValue]
        [PropertyClassification(2, "Entity Type Data Name", new string[] { "Data" })]
        public string EntityTypeDataName
        {
            get { return entityTypeDataName; }
            set
            {
                entityTypeDataName = value;
                OnPropertyChanged("EntityTypeDataName");
            }
        }

        [WritableValue]
        [PropertyClassification(5, "Entity ID Data Name", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticEntityID", true)]
        public string EntityIdDataName
        {
            get { return entityIdDataName; }
            set { entityIdDataName = value; 
                OnPropertyChanged("EntityIdDataName"); }
        }

        [WritableValue]
        [PropertyClassification(1, "Entity Type Name", new string[] { "Data" })]
        [TypePickerEditor(TorveNor.Design.Properties.Attributes.TypeCategory.Entity)]
        [PropertyHiddenByValue("StaticEntityType", true, false)]
        public string EntityTypeName
        {
            get { return entityTypeName; }
            set { entityTypeName = value; OnPropertyChanged("EntityTypeName"); }
        }

        [PropertyClassification(4, "Entity ID", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("StaticEntityID", true, false)]
        public string EntityID
        {
            get { return entityID; }
            set { entityID = value; OnPropertyChanged("EntityID"); }
        }

        /// <summary>
        /// Returns one usage with role "Entity" when EntityID has non-whitespace content, and null
        /// rather than an empty array otherwise.
        /// </summary>
        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            if (!String.IsNullOrWhiteSpace(EntityID))
                return new TorveNor.Design.ElementUsageData[]
                    {
                        new TorveNor.Design.ElementUsageData()
                        {
                            ToEntityId = EntityID,
                            Role="Entity"
                        }
                    };
            else return null;
        }

        public object ConsumeDataReturnValue { get; set; }

        public DataDescription[] InputData
        {
            get
            {
                // For example, with StaticEntityID false, EntityIdDataName "OrderId" and
                // StaticEntityType true, the result is a single string entry named "OrderId". When
                // no entries are needed, the result is null.
                List<DataDescription> inputData = new List<DataDescription>();
                if(!StaticEntityID)
                    if (!String.IsNullOrEmpty(EntityIdDataName))
                        inputData.Add(new DataDescription(typeof(string), EntityIdDataName, false, false, true));
                if(!StaticEntityType)
                    if (!String.IsNullOrEmpty(EntityTypeDataName))
                        inputData.Add(new DataDescription(typeof(string), EntityTypeDataName, false, false, true));
                return inputData.Count > 0 ? inputData.ToArray() : null;
            }
        }

        public void ConsumeData(IDictionary<string, object> data)
        {
            // The ID is only taken when it is not static and its key is present. A null value
            // leaves the previous EntityID in place, and any other value is cast directly to
            // string.
            if (!staticEntityID)
                if (data.ContainsKey(this.EntityIdDataName))
                {
                    object o = data[this.EntityIdDataName];
                    if (o != null)
                    {
                        string id = (string)o;
                        this.EntityID = id;
                    }   
                }
            if (!staticEntityType)
                if (data.ContainsKey(this.EntityTypeDataName))
                {
                    object typeValue = data[this.EntityTypeDataName];
                    // The type value is converted with ToString, so values that are not strings
                    // are accepted. A null or empty result leaves the previous EntityTypeName in
                    // place.
                    string typeName = typeValue != null ? typeValue.ToString() : null;
                    if (!String.IsNullOrEmpty(typeName))
                    {
                        this.EntityTypeName = typeName;
                    }
                }
            // Earlier values are kept, so a static value, or one consumed before, can pair with a
            // new one. For example, ID "42" and type "Customer" give
            // EntityActionData("42","Customer"). If either value is empty, the return value is
            // reset to null.
            if (!String.IsNullOrEmpty(this.EntityID) && !String.IsNullOrEmpty(this.EntityTypeName))
                this.ConsumeDataReturnValue = new EntityActionData(this.EntityID, this.EntityTypeName);
            else
                this.ConsumeDataReturnValue = null;
        }
    }
}
