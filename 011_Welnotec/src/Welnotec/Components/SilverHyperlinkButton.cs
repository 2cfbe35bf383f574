/*
 * Models a form link whose outcome name, displayed text and component name are kept in step
 * through their setters. Text and OutcomePathName fall back to ComponentName when blank. While
 * SyncTextAndPath is on, changing either one copies it into the other, and renaming the outcome
 * also renames a component still named after it with the "Link: " prefix. Setting a ComponentName
 * that starts with "Link: " pushes the rest back into OutcomePathName. These setters call each
 * other, and the chain stops at the first setter whose ChangeProperty call returns false. Read and
 * Save add only the sync flag and Translate to the base class's stream handling.
 */
using System;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverHyperlinkButton : ContentBase<object>, ISilverFormOutcomePathProvider
    {
        [EmptyStringRule(TorveNor.BreakLevel.One)]
        [PropertyClassification(30, "Text", "Data")]
        [WritableValue]
        public string Text
        {
            get
            {
                // Blank or whitespace text shows the component name instead, so the getter returns
                // text whenever ComponentName is set.
                if (string.IsNullOrWhiteSpace(this.text))
                    return ComponentName;
                return this.text;
            }
            set
            {
                // Copies into the outcome name only when the stored text changed and syncing is
                // on; OutcomePathName's setter then copies the same value back, and the chain
                // relies on ChangeProperty returning false for that repeat.
                if (this.ChangeProperty(ref this.text, value, "Text") && this.SyncTextAndPath)
                    this.OutcomePathName = this.text;
            }
        }
        private string text;

        [PropertyClassification(40, "Translate Text", "Data")]
        public bool Translate
        {
            get
            {
                return this.translate;
            }
            set
            {
                this.ChangeProperty(ref this.translate, value, "Translate");
            }
        }

        [OutcomePathNameValidation]
        [PropertyClassification(10, "Outcome Name", "Data")]
        [WritableValue]
        public string OutcomePathName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.outcomePathName))
                    return ComponentName;
                return this.outcomePathName;
            }
            set
            {
                // Captured before the change so the component name can be compared against the old
                // outcome name.
                string prevPathName = this.outcomePathName;
                if (this.ChangeProperty(ref this.outcomePathName, value, "OutcomePathName"))
                {
                    if (this.SyncTextAndPath)
                        this.Text = this.outcomePathName;

                    // Example: with outcome "Save" and component "Link: Save" (or plain "Save"),
                    // setting the outcome to "Submit" renames the component to "Link: Submit"; a
                    // component with any other name keeps it.
                    if (this.ComponentName == prevPathName || this.ComponentName == String.Format("Link: {0}", prevPathName))
                        this.ComponentName = String.Format("Link: {0}", this.OutcomePathName);
                }
            }
        }
        private string outcomePathName;

        [WritableValue]
        [PropertyClassification(0, "Name", "Common")]
        public override string ComponentName
        {
            get
            {
                return base.ComponentName;
            }
            set
            {
                base.ComponentName = value;
                // A name such as "Link: Next" sets the outcome to "Next", and the outcome setter
                // then renames the component to the same "Link: Next".
                if (this.ComponentName != null && this.ComponentName.StartsWith("Link: "))
                {
                    this.OutcomePathName = this.ComponentName.Substring("Link: ".Length);
                }
            }
        }

        [PropertyEditorAttribute("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", "Common")]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // Null is replaced by a fresh LabelAttributes, but the field stays null until this
                // setter first runs; the change event fires on every assignment, equal or not.
                if (value == null)
                    buttonFontAttributes = new LabelAttributes();
                else
                    buttonFontAttributes = value;
                this.OnPropertyChanged("TextFont");
            }
        }
        private LabelAttributes buttonFontAttributes;

        #region Autoconfirmation
        [PropertyClassification(10, "Needs Confirmation", "Action Confirmation")]
        [WritableValue]
        public bool NeedsConfirm
        {
            get { return this.needsConfirm; }
            set
            {
                // Returning early means an unchanged value raises no change event;
                // ConfirmationMessage follows the same rule.
                if (needsConfirm == value)
                    return;
                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyClassification(20, "Confirmation Message", "Action Confirmation")]
        [WritableValue]
        [PropertyHiddenByValue("NeedsConfirm", false, true)]
        public string ConfirmationMessage
        {
            get { return this.confirmMessage; }
            set
            {
                if (confirmMessage == value)
                    return;
                confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }
        #endregion

        #region Saving

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // A stream without syncText turns syncing off, whereas a new button starts with it on;
            // setting it to true here also copies the outcome name into Text.
            if (stream.ContainsValue("syncText"))
                this.SyncTextAndPath = stream.GetValue<bool>("syncText");
            else
                this.SyncTextAndPath = false;

            // When the key is absent, Translate keeps its current value, which is true for a new
            // instance.
            if (stream.ContainsValue("Translate"))
                this.Translate = stream.GetValue<bool>("Translate");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            // Writes the field directly under the key that Read checks, so the two names must stay
            // identical.
            stream.Add("syncText", this.syncTextAndPath);
            stream.Add("Translate", this.Translate);
        }
        #endregion


        private bool syncTextAndPath = true;

        [PropertyClassification(40, "Sync Text with Outcome Name", "Data")]
        public bool SyncTextAndPath
        {
            get
            {
                return this.syncTextAndPath;
            }
            set
            {
                // Turning syncing on overwrites Text with the outcome name; turning it off leaves
                // both values as they are.
                if (this.ChangeProperty(ref this.syncTextAndPath, value, "SyncTextAndPath") && this.syncTextAndPath)
                {
                    this.Text = this.OutcomePathName;
                }
            }
        }

        private bool translate = true;

        private bool needsConfirm = false;
        private string confirmMessage = string.Empty;

        public string[] PossibleOutcomeNames
        {
            get
            {
                // OutcomePathName already falls back to ComponentName, so the array is empty only
                // when the outcome name is blank and ComponentName is null or empty.
                return String.IsNullOrEmpty(OutcomePathName) ? new string[] { } : new string[] { OutcomePathName };
            }
        }
    }
}
