/*
 * Checkbox component with a nullable bool default, caption text, font and a three-state switch.
 * IsThreeState decides whether DefaultValue can surface null: while it is off, a missing default
 * reads as false.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Context;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
	public sealed class SilverCheckBox : DataContentBase<object, bool?>
    {
		/// <summary>
		/// Null until TextFont is assigned; the setter then keeps it non-null by substituting a new
		/// LabelAttributes.
		/// </summary>
		private LabelAttributes CheckBoxFontAttributes = null;
        private string text;
        private bool isThreeState;

		/// <summary>
		/// Overridden only to carry PropertyHidden; the value is kept in an auto-property.
		/// </summary>
		[PropertyHidden]
		public override bool StaticInput { get; set; }
  
        [PropertyClassification(4, "CheckBox Font Attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return this.CheckBoxFontAttributes;
            }
            set
            {
                if (value == null)
                    this.CheckBoxFontAttributes = new LabelAttributes();
                else
                    this.CheckBoxFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }

        [PropertyClassification(5, "Text", new string[]{ "Data" })]
        [WritableValue]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(6, "Is Three State", new string[] { "Data" })]
        [WritableValue]
        public bool IsThreeState
        {
            get
            {
                return this.isThreeState;
            }
            set
            {
                this.isThreeState = value;
                OnPropertyChanged("IsThreeState");
            }
        }

		[WritableValue]
		[PropertyHidden]
		public override bool? DefaultValue {
			// With IsThreeState off, a stored null reads as false and a stored true reads as true;
			// with it on, null comes back as null.
			get => IsThreeState ? base.DefaultValue : base.DefaultValue ?? false;
			// The raw value is stored, so a null kept while two-state reappears as null once
			// IsThreeState is switched on.
			set => base.DefaultValue = value;
		}
    }
}
