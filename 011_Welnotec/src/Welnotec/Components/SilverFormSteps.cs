/*
 * Form component that describes a list of steps and the current step. List items come either from
 * a named form data input or from a static string array set in the designer. InputData turns these
 * settings into data descriptions so the form knows which values to supply, and ConsumeData
 * ignores what it receives. The StaticListItems switch also controls which of the two list
 * properties the property grid shows.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Linq;
using Decisions.Silverlight.UI.Forms;
using TorveNor.ServiceLayer.Utilities;

namespace Welnotec.Components
{
    public class SilverFormSteps : ContentBase<object>, ISilverFormDataConsumer, IDataConsumer
    {
        [PropertyClassification(1, "Selected Item DataName", new[] { "Input Data" })]
        [WritableValue]
        public string CurrentStepDataName
        {
            get { return currentStepDataName; }
            set
            {
                currentStepDataName = value;
                OnPropertyChanged("CurrentStepDataName");
            }
        }

        private string currentStepDataName;

        [PropertyHiddenByValue("StaticListItems",true,true)]
        [WritableValue]
        [PropertyClassification(0, "List Items DataName", new[] { "Input Data" })]
        public string InputDataName 
        { 
            get { return inputDataName;  } 
            set
            {
                inputDataName = value;
                OnPropertyChanged("InputDataName");
            }
        }

        private string inputDataName;

        [PropertyClassification(2, "Static List Items", new[] { "Input Data" })]
        [WritableValue]
        public bool StaticListItems 
        {
            get { return staticListItems;  }
            set
            {
                // Turning static items off discards the static array, so switching back on starts
                // from an empty list.
                if (!value)
                    Items = null;
                staticListItems = value;
                OnPropertyChanged("StaticListItems");
            }
        }

        private bool staticListItems;

        [WritableValue]
        [PropertyHiddenByValue("StaticListItems", true, false)]
        [PropertyClassification(3, "List Items", new[] { "Input Data" })]
        public string[] Items
        {
            // A null field is returned as an empty array, so callers never get null from this
            // property.
            get { return items ?? new string[0]; }
            set
            {
                items = value;
                OnPropertyChanged("Items");
            }
        }

        private string[] items;

        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> inputData = new List<DataDescription>();
                // The current-step value is declared as a single string with false as the second
                // argument, while the list entry below passes true there. An empty name adds
                // nothing.
                if (!string.IsNullOrEmpty(CurrentStepDataName))
                    inputData.Add(new DataDescription(typeof(string), CurrentStepDataName, false, false, true));
                // The list input is requested only when items are not static, so a leftover
                // InputDataName is ignored while StaticListItems is on.
                if (!StaticListItems && !string.IsNullOrEmpty(InputDataName))
                    inputData.Add(new DataDescription(typeof(string), InputDataName, true, false, true));
                // When neither name is set, this returns null rather than an empty array.
                return inputData.Count > 0 ? inputData.ToArray() : null;
            }
        }
    }
}
