/*
 * Holds a designer-set list of names that serves both as the button's drop-down entries and as the
 * outcome path names the form can take, along with optional top text and label styling. Each
 * settable property raises a change notification carrying its own name when assigned.
 * PossibleOutcomeNames reads Items on every call, so it always mirrors the current list.
 */
namespace Welnotec.Components
{
    using System;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using Decisions.Silverlight.UI.Forms;
    using Decisions.Silverlight.UI.Core.FormDesignerModel;
    using TorveNor.Design.ConfigurationStorage;
    using Decisions.Silverlight.UI.Utilities;

    /// <summary>
    /// Button whose drop-down entries become the form's outcome paths.
    /// </summary>
    public sealed class SilverDropDownButton : ContentBase<object>, ISilverFormOutcomePathProvider
    {     
        /// <summary>
        /// Starts as null; PossibleOutcomeNames turns that into an empty array.
        /// </summary>
        private string[] items;
        private string textAtTop;
        private LabelAttributes labelAttributes;

        [PropertyClassification(1, "Outcome Names", "Data")]
        [WritableValue]
        [OutcomePathNameValidation]
        public string[] Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
                this.OnPropertyChanged("Items");
            }
        }

        [PropertyClassification(2, "Specify Text At Top", "Data")]
        [WritableValue]
        public string TextAtTop 
        {
            get
            {
                return textAtTop;
            }
            set
            {
                textAtTop = value;
                OnPropertyChanged("TextAtTop");
            }        
        }

        /// <summary>
        /// The editor is named by an assembly-qualified type string rather than by a type
        /// reference.
        /// </summary>
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", "Common")]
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

        /// <summary>
        /// Setting Items raises a notification only for "Items", never for this property.
        /// </summary>
        public string[] PossibleOutcomeNames
        {
            get
            {
                // When no items are set, an empty array is returned so callers never get null.
                return this.Items ?? new string[0];
            }
        }
    }
}
