/*
 * Checkbox form component whose value is a nullable bool. GetValue parses the raw string value
 * into true, false or null. SetValue writes the chosen value to both ControlData and
 * ConsumeDataReturnValue. Text, font and the three-state flag are designer properties whose
 * setters raise change notifications. When the box is not three-state, a null default is reported
 * as false. The Translate flag is saved after the base data under the "Translate" key and read
 * back only when that key is present.
 */
using System;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Core;
using TorveNor.Design.Properties.Attributes;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Welnotec.Components
{
    public sealed class SilverCheckBox : DataContentBase<Object, bool?>
    {
        /// <summary>
        /// Reached through TextFont, whose setter never stores null.
        /// </summary>
        LabelAttributes CheckBoxFontAttributes;

        string text;
        bool isThreeState;

        /// <summary>
        /// Starts true, so reading a stream with no "Translate" entry leaves translation switched
        /// on.
        /// </summary>
        bool translate = true;

        bool _staticInput;

        [PropertyHidden]
        public override bool StaticInput
        {
            get { return _staticInput; }
            set { _staticInput = value; }
        }

        [PropertyClassification(4, "CheckBox Font Attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get { return CheckBoxFontAttributes; }
            set
            {
                // A null assignment is replaced with a new default LabelAttributes, so after any
                // set the getter returns a non-null object.
                if (value == null)
                    CheckBoxFontAttributes = new LabelAttributes();
                else
                    CheckBoxFontAttributes = value;

                OnPropertyChanged("TextFont");
            }
        }

        [PropertyClassification(5, "Text", new string[] { "Data" })]
        [WritableValue]
        public string Text
        {
            get { return text; }
            set
            {
                this.text = value;
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(40, "Translate Text", new string[] { "Data" })]
        public bool Translate { get { return this.translate; } set { this.ChangeProperty(ref this.translate, value, "Translate"); } }

        [PropertyClassification(6, "Is Three State", new string[] { "Data" })]
        [WritableValue]
        public bool IsThreeState
        {
            get { return isThreeState; }
            set
            {
                this.isThreeState = value;
                OnPropertyChanged("IsThreeState");
            }
        }

        /// <summary>
        /// Overrides DataContentBase's default value with a hidden property.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public override bool? DefaultValue
        {
            // Example: IsThreeState false with a base default of null reports false; with
            // IsThreeState true the null passes through as the indeterminate state.
            get { return this.IsThreeState ? base.DefaultValue : (base.DefaultValue ?? false); }
            set { base.DefaultValue = value; }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Reads the key only if it exists, so streams without it keep the current value.
            if (stream.ContainsValue("Translate")) this.Translate = stream.GetValue<bool>("Translate");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // Written after the base data, under the same key Read looks for.
            stream.Add("Translate", this.Translate);
        }

        protected override bool? GetValue()
        {
            // A non-string ValueObject makes this cast throw; a null one casts to null and is
            // rejected below.
            string value = (string)ValueObject;

            if (String.IsNullOrWhiteSpace(value))
            {
                // Empty or whitespace input is an error, not false.
                throw new Exception("value cannot be null or empty");
            }
            else
            {
                // The comparison ignores case, so "TRUE" and "True" both give true.
                if (String.Equals(value, "true", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                else if (String.Equals(value, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                else if (String.Equals(value, "null", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The literal text "null" gives the indeterminate state.
                    return null;
                }
                else return false;
            }
        }

        protected override void SetValue(bool? value)
        {
            // The same value goes to both ControlData and ConsumeDataReturnValue.
            ControlData = value;
            ConsumeDataReturnValue = value;
        }
    }
}
