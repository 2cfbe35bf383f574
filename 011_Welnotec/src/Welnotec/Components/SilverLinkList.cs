/*
 * Designer model of a list that shows items as links, where choosing one ends the form through a
 * single outcome. The list is output-only and single-select, and its required outputs come from
 * OutcomePathName. Read first captures values stored under older keys into the old* fields.
 * ReadComplete then applies those values after the rest of the object has loaded, and gives the
 * list a string item type when any legacy value was found and no type is set. Display settings
 * cover the links, their title, rich text, background, border and label attributes.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Utilities;
using System;
using Decisions.Silverlight.UI.Forms.Editors;
using TorveNor.Design.Flow.Mapping;
using Decisions.Silverlight.UI.Forms.FormsSkin;

namespace Welnotec.Components
{
    public class SilverLinkList : ListBase<Object>, IReadComplete, ISilverFormOutcomePathProvider
    {
        /// <summary>
        /// Null means the legacy key was absent from the stored data. ReadComplete uses that to
        /// decide whether to overwrite the current value.
        /// </summary>
        private string[] oldItems = null;
        private string oldInputDataName = null;
        private string oldSelectedItemDataName = null;
        private bool showLinks = true;
        private string outcomePathName;
        private string linkTitle = "Select";
        private bool transparentBackground = true;
        private bool noBorder = true;
        private double borderThicknessValue = 1;
        private bool richTextFormatting = false;
        private LabelAttributes labelAttributes;

        /// <summary>
        /// Stages each legacy value in a field instead of assigning it here, so it is applied in
        /// ReadComplete after base.Read and the rest of the load.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            if (stream.ContainsValue("Datas"))
            {
                // A stored null item array becomes an empty array, so a present-but-null "Datas"
                // still counts as a legacy value.
                oldItems = stream.GetValue<string[]>("Datas") ?? new string[0];
            }
            if (stream.ContainsValue("DataName"))
            {
                oldInputDataName = stream.GetValue<string>("DataName", InputDataName);
            }
            if (stream.ContainsValue("SelectedItemsDataName"))
            {
                oldSelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName", SelectedItemDataName);
            }
        }

        /// <summary>
        /// Applies the legacy values staged by Read over whatever the normal load set. Any legacy
        /// value, together with a missing Type, results in a string item type.
        /// </summary>
        void IReadComplete.ReadComplete()
        {
            bool hadLegacyValues = false;
            if (oldItems != null)
            {
                Items = oldItems;
                hadLegacyValues = true;
            }
            if (oldInputDataName != null)
            {
                InputDataName = oldInputDataName;
                hadLegacyValues = true;
            }
            if (oldSelectedItemDataName != null)
            {
                SelectedItemDataName = oldSelectedItemDataName;
                hadLegacyValues = true;
            }
            // For example, when only "DataName" was stored and Type is null, the list becomes a
            // list of strings.
            if (hadLegacyValues && Type == null)
            {
                Type = new DecisionsNativeType(typeof(string));
            }
            OptionalOnOutputs = new string[0];

            if (string.IsNullOrWhiteSpace(outcomePathName))
                RequiredOnOutputs = new string[0];
            else
                RequiredOnOutputs = new string[1] { outcomePathName };
        }

        /// <summary>
        /// Fixed to single select, whatever the base would offer.
        /// </summary>
        public override OutputSelectionType GetOutputType()
        {
            return OutputSelectionType.SingleSelect;
        }

        [PropertyHidden]
        public override string[] RequiredOnOutputs
        {
            get
            {
                // Derived on every read from OutcomePathName; a null or whitespace name gives no
                // required outputs. The empty setter means assignments cannot override this.
                return string.IsNullOrWhiteSpace(OutcomePathName) ? new string[0] : new string[1] { OutcomePathName };
            }
            set { }
        }

        [PropertyHidden]
        public override string[] OptionalOnOutputs
        {
            // Always empty, and the setter ignores assignments.
            get { return new string[0]; }
            set { }
        }

        [PropertyHidden]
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

        [PropertyHidden]
        public override bool OutputOnly
        {
            // Fixed values. Their setters discard input, so stored settings cannot change them.
            get { return true; }
            set { }
        }

        [PropertyHidden]
        public override bool StaticDefaultItem
        {
            get { return false; }
            set { }
        }

        [WritableValue]
        [PropertyClassification(4, "Outcome Path Name", "Data")]
        [OutcomePathNameValidation]
        public string OutcomePathName
        {
            get { return outcomePathName; }
            // Also passes "RequiredOnOutputs" so listeners refresh that derived property with the
            // name.
            set { this.ChangeProperty(ref outcomePathName, value, "OutcomePathName", "RequiredOnOutputs"); }
        }

        [PropertyClassification(10, "Show Links", "Data")]
        [WritableValue]
        public bool ShowLinks
        {
            get { return showLinks; }
            set { showLinks = value; OnPropertyChanged("ShowLinks"); }
        }

        [PropertyClassification(11, "Link Title", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("ShowLinks", true, false)]
        public string LinkTitle
        {
            // Defaults to "Select".
            get { return linkTitle; }
            set { linkTitle = value; OnPropertyChanged("LinkTitle"); }
        }

        [WritableValue]
        [PropertyClassification(12, "Rich Text Formatting", "Data")]
        public bool RichTextFormatting
        {
            get { return richTextFormatting; }
            set { richTextFormatting = value; OnPropertyChanged("RichTextFormatting"); }
        }

        [WritableValue]
        [PropertyClassification(0, "Transparent", "View", "Background")]
        public bool TransparentBackground
        {
            get
            {
                return transparentBackground;
            }
            set
            {
                transparentBackground = value;
                OnPropertyChanged("TransparentBackground");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "No Border", "View", "Border")]
        public bool NoBorder
        {
            get
            {
                return noBorder;
            }
            set
            {
                noBorder = value;
                OnPropertyChanged("NoBorder");
            }
        }

        [PropertyClassification(2, "Border Thickness", "View", "Border")]
        [PropertyHiddenByValue("NoBorder", true)]
        [WritableValue]
        public double BorderThicknessValue
        {
            get
            {
                return borderThicknessValue;
            }
            set
            {
                borderThicknessValue = value;
                OnPropertyChanged("BorderThicknessValue");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Label attributes", "Common")]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }

        public string[] PossibleOutcomeNames
        {
            get
            {
                if (string.IsNullOrEmpty(OutcomePathName))
                    return new string[0];
                // Unlike RequiredOnOutputs, a name of only whitespace counts here, e.g. " " gives
                // { " " }.
                return new string[1] { OutcomePathName };
            }
        }
    }
}
