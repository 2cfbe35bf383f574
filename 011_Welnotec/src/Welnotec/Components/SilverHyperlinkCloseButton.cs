/*
 * Holds the design-time settings of a link-style button whose Text is only an alias for
 * ComponentName, plus a Translate flag and an optional confirmation prompt. On top of the base
 * class's Read and Save, only Translate is added to the stream.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    public class SilverHyperlinkCloseButton : ContentBase<object>
    {
        [WritableValue]
        [PropertyClassification(5, "Text", "Data")]
        public string Text
        {
            // There is no separate text field: reading or writing Text reads or writes
            // ComponentName, so renaming the component changes the shown text.
            get { return ComponentName; }
            set { ComponentName = value; }
        }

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


        #region Autoconfirmation
        [WritableValue]
        [PropertyClassification(10, "Needs Confirmation", "Action Confirmation")]
        public bool NeedsConfirm
        {
            get { return this.needsConfirm; }
            set
            {
                // Skips the change event when the value is unchanged; ConfirmationMessage follows
                // the same rule.
                if (needsConfirm == value)
                    return;
                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyHiddenByValue("NeedsConfirm", false, true)]
        [WritableValue]
        [PropertyClassification(20, "Confirmation Message", "Action Confirmation")]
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

            // A stream without the key leaves Translate at its current value, which is true by
            // default.
            if (stream.ContainsValue("Translate"))
                this.Translate = stream.GetValue<bool>("Translate");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);

            // Written under the same key that Read checks, so renaming either side breaks the
            // round trip.
            stream.Add("Translate", this.Translate);
        }
        #endregion

        private bool translate = true;

        private bool needsConfirm = false;
        private string confirmMessage = string.Empty;
    }
}
