/*
 * Configures a single-select list that leaves the flow through one named outcome path. Loading
 * runs in two steps. Read lets the base read the stream and then copies values stored under older
 * keys ("Datas", "DataName", "SelectedItemsDataName") into holding fields. ReadComplete later
 * assigns whichever values were captured to Items, InputDataName and SelectedItemDataName, and
 * gives the list a string Type if it has none. The outcome lists are derived rather than stored:
 * RequiredOnOutputs is built from OutcomePathName on each get, OptionalOnOutputs is always empty,
 * and both setters discard what they are given.
 */
using System;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    public class SilverLinkList : ListBase<object>,IReadComplete
    {
        private bool showLinks = true;

        private string linkTitle = "Select";
        private string outcomePathName;
        /// <summary>
        /// Null means the key was absent from the stream, and ReadComplete uses these nulls to tell
        /// which older values to apply.
        /// </summary>
        private string[] oldItems = null;
        private string oldInputDataName = null;
        private string oldSelectedItemDataName = null;
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("Datas"))
            {
                // A stored null array becomes an empty one, so a key that is present always counts
                // as set.
                oldItems = stream.GetValue<string[]>("Datas") ?? new string[0];
            }
            if (stream.ContainsValue("DataName"))
            {
                // The current InputDataName is passed as the second argument to GetValue.
                oldInputDataName = stream.GetValue<string>("DataName", base.InputDataName);
            }
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                oldSelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName", SelectedItemDataName);
            }
        }
        void IReadComplete.ReadComplete()
        {
            bool oldFieldSet = false;
            if (oldItems != null)
            {
                Items = oldItems;
                oldFieldSet = true;
            }
            if (oldInputDataName != null)
            {
                InputDataName = oldInputDataName;
                oldFieldSet = true;
            }
            if (oldSelectedItemDataName != null)
            {
                SelectedItemDataName = oldSelectedItemDataName;
                oldFieldSet = true;
            }
            // The string type is supplied only when at least one older value was applied and no
            // Type was read, so a Type loaded from the stream is kept.
            if (oldFieldSet && Type == null)
            {
                Type = new TorveNor.Design.Flow.Mapping.DecisionsNativeType(typeof(string));
            }
            OptionalOnOutputs = new string[0];
            if (string.IsNullOrWhiteSpace(this.outcomePathName)) RequiredOnOutputs = new string[0];
            else RequiredOnOutputs = new string[] { this.outcomePathName };

        }
      
  
        public override OutputSelectionType GetOutputType()
        {
            return OutputSelectionType.SingleSelect;
        }

        [PropertyHiddenAttribute]
        public override string[] RequiredOnOutputs
        {
            get
            {
                // Computed on each read. An OutcomePathName of "Done" gives ["Done"], and a null
                // or whitespace name gives an empty array.
                return string.IsNullOrWhiteSpace(this.OutcomePathName) ? new string[0] : new string[] { this.OutcomePathName };
            }
            set
            {
            }
        }
        [PropertyHiddenAttribute]
        public override string[] OptionalOnOutputs
        {
            get
            {
                return new string[0];
            }
            set
            {
            }
        }
        /// <summary>
        /// Overridden only to carry PropertyHiddenAttribute; get and set pass straight to the base.
        /// </summary>
        [PropertyHiddenAttribute]
        public override string[] NotUsedOnOutputs
        {
            get
            {
                return base.NotUsedOnOutputs;
            }
            set
            {
                base.NotUsedOnOutputs = value;
            }
        }
        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        [PropertyHiddenAttribute]
        public override bool OutputOnly
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        /// <summary>
        /// Fixed at false; the setter discards its value.
        /// </summary>
        [PropertyHiddenAttribute]
        public override bool StaticDefaultItem
        {
            get
            {
                return false;
            }
            set
            {
            }
        }



        [PropertyClassification(4, "Outcome Path Name", new string[] { "Data" })]
        [WritableValue()]
        [EmptyStringRule]
        public string OutcomePathName
        {
            get
            {
                return this.outcomePathName;
            }
            set
            {
                // RequiredOnOutputs is named along with OutcomePathName because its value is
                // derived from this field.
                this.ChangeProperty(ref this.outcomePathName, value, "OutcomePathName", "RequiredOnOutputs");
            }
        }

        [PropertyClassification(10, "Show Links", new string[] { "Data" })]
        [WritableValue()]
        public bool ShowLinks
        {
            get
            {
                return this.showLinks;
            }
            set
            {
                this.showLinks = value;
                this.OnPropertyChanged("ShowLinks");
            }
        }
        [PropertyClassification(11, "Link Title", new string[] { "Data" })]
        [WritableValue()]
        [PropertyHiddenByValueAttribute("ShowLinks", true, false)]
        public string LinkTitle
        {
            get
            {
                return this.linkTitle;
            }
            set
            {
                this.linkTitle = value;
                this.OnPropertyChanged("LinkTitle");
            }
        }
    }
}
