/*
 * Describes a drop-down button form element whose entries are outcome names. Items holds those
 * names, and PossibleOutcomeNames exposes them through the outcome-path interface. A top text and
 * label attributes are further settings.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Forms.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;

namespace Welnotec.Components
{
    /// <summary>
    /// Summary description for DropDownButton
    /// </summary>
    public sealed class SilverDropDownButton : ContentBase<object>, ISilverFormOutcomePathProvider
    {
        /// <summary>
        /// Outcome names entered in the designer; may be null until set.
        /// </summary>
        private string[] items;
        private string textAtTop;
        /// <summary>
        /// Stored as given, null included; nothing substitutes a default.
        /// </summary>
        private LabelAttributes labelAttributes;

        [OutcomePathNameValidation]
        [PropertyClassification(1, "Outcome Names", new string[] { "Data" })]
        [WritableValue]
        public string[] Items
        {
            get
            {
                return this.items;
            }
            set
            {
                this.items = value;
                this.OnPropertyChanged("Items");
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Specify Text At Top", new string[] { "Data" })]
        public string TextAtTop
        {
            get 
            {
                return this.textAtTop;
            }
            set 
            {
                this.textAtTop = value;
                this.OnPropertyChanged("TextAtTop");
            }
        }

        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        public string[] PossibleOutcomeNames
        {
            get
            {
                // Null Items become an empty array, so a caller always gets a non-null list of
                // outcomes. The names come back as the same array that Items holds, not a copy.
                return this.Items ?? new string[0];
            }
        }
    }
}
