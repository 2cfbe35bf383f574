/*
 * Button component configured in the designer with text, font, a translate flag and an optional
 * confirmation prompt. Text has no field of its own: it reads and writes ComponentName, so
 * changing the text renames the component. The confirmation setters return early on an unchanged
 * value, so they raise a notification only on a real change. ConfirmationMessage is hidden while
 * NeedsConfirm is false. Translate is saved after the base data and read back only when its key
 * exists.
 */
namespace Welnotec.Components
{
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Utilities.validation.Rules;
    using Decisions.Silverlight.UI.Core;
    using System;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using TorveNor;

    public sealed class SilverCloseFormButton : ContentBase<Object>
    {
        LabelAttributes buttonFontAttributes;

        bool translate = true;

        [EmptyStringRule]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        [WritableValue]
        public string Text
        {
            // Backed by ComponentName rather than a separate field.
            get { return this.ComponentName; }
            set { this.ComponentName = value;}
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get { return this.buttonFontAttributes; }
            set {
                // Null becomes a new default LabelAttributes, so the getter is non-null after any
                // assignment.
                if (value == null)
                    this.buttonFontAttributes = new LabelAttributes();
                else
                    this.buttonFontAttributes = value;
                
                // This setter notifies even when the same value is assigned again, unlike the
                // confirmation setters below.
                OnPropertyChanged("TextFont");
            }
        }
        [PropertyClassification(40, "Translate Text", new string[] { "Data" })]
        public bool Translate { get { return this.translate; } set { this.ChangeProperty(ref this.translate, value,"Translate"); } }

        bool needsConfirm = false;
        [PropertyClassification(10, "Needs Confirmation", new string[] { "Action Confirmation" })]
        [WritableValue]
        public bool NeedsConfirm
        {
            get { return this.needsConfirm; }
            set
            {
                // An unchanged value returns before the notification.
                if (this.needsConfirm == value) return;
                this.needsConfirm = value;
                this.OnPropertyChanged("NeedsConfirm");
            }
        }

        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        string confirmMessage = string.Empty;
        [PropertyClassification(20, "Confirmation Message", new string[] { "Action Confirmation" })]
        [WritableValue]
        [PropertyHiddenByValue("NeedsConfirm", false)]
        public string ConfirmationMessage
        {
            get { return this.confirmMessage; }
            set
            {
                if (this.confirmMessage == value) return;
                this.confirmMessage = value;
                this.OnPropertyChanged("ConfirmationMessage");
            }
        }

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // A stream without the key leaves the default true in place.
            if (stream.ContainsValue("Translate")) this.Translate = stream.GetValue<bool>("Translate");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("Translate", this.Translate);
        }
    }
}
