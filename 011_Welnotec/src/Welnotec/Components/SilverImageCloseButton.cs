/*
 * Designer model of an image button that closes the form and offers no outcome, with an optional
 * confirmation prompt before it acts. It stores the image, the confirmation flag and the message,
 * and reports element usages through the chosen ImageInfo.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Image;
using System;

namespace Welnotec.Components
{
    public class SilverImageCloseButton : ContentBase<Object>, TorveNor.Design.IElementLinkProvider
    {
        private bool needsConfirm = false;
        private string confirmMessage = string.Empty;
        private ImageInfo imageInfo;

        [PropertyClassification(1, "Image", "Data")]
        [WritableValue]
        public ImageInfo ImageInfo
        {
            get { return imageInfo; }
            set
            {
                imageInfo = value;
                OnPropertyChanged("ImageInfo");
            }
        }

        [PropertyClassification(10, "Needs Confirmation", "Action Confirmation")]
        [WritableValue]
        public bool NeedsConfirm
        {
            get { return needsConfirm; }
            set
            {
                // Skips both the store and the notification when the flag is already at this
                // value, so redundant sets raise no events.
                if (needsConfirm == value) return;
                needsConfirm = value;
                OnPropertyChanged("NeedsConfirm");
            }
        }

        [PropertyClassification(20, "Confirmation Message", "Action Confirmation")]
        [WritableValue]
        [PropertyHiddenByValue("NeedsConfirm", false)]
        public string ConfirmationMessage
        {
            get { return confirmMessage; }
            set
            {
                // Compares strings by value; assigning an equal message does nothing.
                if (confirmMessage == value) return;
                confirmMessage = value;
                OnPropertyChanged("ConfirmationMessage");
            }
        }

        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            // Null when no image is chosen; otherwise the image's own usage list is returned
            // unchanged.
            return ImageInfo == null ? null : ImageInfo.GetElementUsages();
        }
    }
}
