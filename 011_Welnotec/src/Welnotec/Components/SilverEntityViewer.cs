/*
 * Holds the design-time settings of a form element that shows one entity, identified by a type and
 * an ID. Each can be fixed on the element through StaticEntityType with EntityTypeName, or
 * StaticEntityID with EntityID. Otherwise it comes from named form data, which InputData then
 * lists as a string input. GetElementUsages reports a fixed EntityID as a reference to that
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Report;
using TorveNor.Design.Properties;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Properties.Validators;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow.Mapping;
using Decisions.Silverlight.Platform.Flow.StepTypes.CreateDataTypeStep.Step;
using TorveNor.Design;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    public class SilverEntityViewer : ContentBase<object>, ISilverFormDataConsumer, IDataConsumer, IElementLinkProvider
    {
        public void ConsumeData(IDictionary<string, object> data)
        {
            
        }
        private string entityTypeDataName;
        private string entityIdDataName;
        private string entityID;
        private string entityTypeName;

        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> inputData = new List<DataDescription>();
                // Only a non-static value with a non-empty data name becomes an input. With none,
                // the property returns null rather than an empty array.
                if (!StaticEntityID)
                    if (!string.IsNullOrEmpty(EntityIdDataName))
                        inputData.Add(new DataDescription(typeof(string), EntityIdDataName, false, false, true));
                if (!StaticEntityType)
                    if (!string.IsNullOrEmpty(EntityTypeDataName))
                        inputData.Add(new DataDescription(typeof(string), EntityTypeDataName, false, false, true));

                return inputData.Count > 0 ? inputData.ToArray() : null;
            }
        }

        private bool staticEntityType;
        [PropertyClassification(0, "Static Entity Type", "Data")]
        [WritableValue]
        public bool StaticEntityType
        {
            get
            {
                return staticEntityType;
            }
            set
            {
                // Switching this flag clears neither EntityTypeDataName nor EntityTypeName.
                // InputData just ignores the data name while the type is static.
                staticEntityType = value;
                OnPropertyChanged("StaticEntityType");
            }
        }

        private bool staticEntityID;
        [PropertyClassification(3, "Static Entity ID", "Data")]
        [WritableValue]
        public bool StaticEntityID
        {
            get
            {
                return staticEntityID;
            }
            set
            {
                staticEntityID = value;
                OnPropertyChanged("StaticEntityID");
            }
        }

        [PropertyClassification(2, "Entity Type Data Name", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("StaticEntityType", true, true)]
        public string EntityTypeDataName
        {
            get { return entityTypeDataName; }
            set { entityTypeDataName = value; OnPropertyChanged("EntityTypeDataName"); }
        }

        [WritableValue]
        [PropertyClassification(5, "Entity ID Data Name", "Data")]
        [PropertyHiddenByValue("StaticEntityID", true, true)]
        public string EntityIdDataName
        {
            get { return entityIdDataName; }
            set { entityIdDataName = value; OnPropertyChanged("EntityIdDataName"); }
        }

        [WritableValue]
        [TypePickerEditor(TorveNor.Design.Properties.Attributes.TypeCategory.DataTypes)]
        [PropertyHiddenByValue("StaticEntityType", true, false)]
        [PropertyClassification(1, "Entity Type Name", "Data")]
        public string EntityTypeName
        {
            get { return entityTypeName; }
            set { entityTypeName = value; OnPropertyChanged("EntityTypeName"); }
        }
        
        [PropertyHiddenByValue("StaticEntityID", true, false)]
        [PropertyClassification(4, "Entity ID", "Data")]
        [WritableValue]
        public string EntityID
        {
            get { return entityID; }
            set { entityID = value; OnPropertyChanged("EntityID"); }
        }


        public ElementUsageData[] GetElementUsages()
        {
            // Only a non-blank EntityID yields a usage, with role Entity. It is read regardless of
            // StaticEntityID, so a leftover ID still counts while the ID comes from data.
            if (!string.IsNullOrWhiteSpace(EntityID))
                return new ElementUsageData[] {
                        new ElementUsageData { ToEntityId = EntityID,  Role = "Entity" }
                    };
            return null;
        }
    }
}
