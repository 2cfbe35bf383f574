/*
 * Designer model of a form button that shows an image and ends the form through one named outcome,
 * with an optional confirmation prompt. Text and OutcomePathName both read and write
 * ComponentName, so the button's name and its outcome are one value. PossibleOutcomeNames builds
 * the outcome list from that name. GetElementUsages passes the question of which elements the
 * chosen image references on to the ImageInfo.
 */
using System;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components {
    public sealed class SilverImageButton : ContentBase<Object> , ISilverFormOutcomePathProvider, IElementLinkProvider {
        private bool needsConfirm = false;
        private string confirmMessage = string.Empty;
        private ImageInfo imageInfo;

        [WritableValue]
        [PropertyClassification(1, "Image", "Data")]
        public ImageInfo ImageInfo {
            get { return imageInfo; }
            set {
                imageInfo = value;
                OnPropertyChanged("ImageInfo");
            }
        }

        [PropertyHidden]
        [PropertyClassification(1, "Text", "Common")]
        [EmptyStringRule(BreakLevel.Low)]
        [WritableValue]
        public string Text {
            // Aliases ComponentName. Renaming the button through Text also renames its outcome,
            // because OutcomePathName uses the same backing value.
            get {
                return ComponentName;
            }
            set  {
                ComponentName = value;
            }
        }

        [PropertyClassification(10, "Needs Confirmation", "Action Confirmation")]
        [WritableValue]
        public bool NeedsConfirm {
            get { return needsConfirm; }
            set {
                // Returns early when the value is unchanged, so setting the same flag twice raises
                // no change notification.
                if (needsConfirm == value) return;
                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyHiddenByValue("NeedsConfirm", false)]
        [PropertyClassification(20, "Confirmation Message", "Action Confirmation")]
        [WritableValue]
        public string ConfirmationMessage {
            get { return confirmMessage; }
            set {
                // Uses string equality, so assigning an equal message raises no change
                // notification.
                if (confirmMessage == value) return;
                confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }

        [WritableValue]
        [Decisions.Silverlight.UI.Forms.OutcomePathNameValidation]
        [PropertyClassification(1, "Outcome Name", "Data")]
        public string OutcomePathName {
            // Same backing value as Text. Changing the outcome name here also changes the button's
            // display name and component name.
            get {
                return ComponentName;
            }
            set {
                ComponentName = value;
            }
        }

        public string[] PossibleOutcomeNames {
            get
            {
                // Null or empty outcome name gives an empty array. Otherwise the array holds
                // exactly one entry, e.g. "Submit" gives { "Submit" }.
                if (string.IsNullOrEmpty(OutcomePathName))
                    return new string[0];
                return new string[1] { OutcomePathName };
            }
        }

        public ElementUsageData[] GetElementUsages()
        {
            // Returns null, not an empty array, when no image is set, so callers have to handle
            // null.
            return ImageInfo == null ? null : ImageInfo.GetElementUsages();
        }
    }
}
