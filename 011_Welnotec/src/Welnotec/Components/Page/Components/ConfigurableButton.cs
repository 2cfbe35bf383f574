/*
 * Button component that shows either text or an image, chosen by SelectedButtonType, and reports
 * the image's element usages. Its setters raise PropertyChanged on every assignment without
 * comparing values.
 */
using System;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Design;

namespace Welnotec.Components.Page.Components
{
    public abstract class ConfigurableButton : ContentBase<object>, IElementLinkProvider
    {
        private string text;
        [RequiredProperty("Text can not be null")]
        [WritableValue]
        [PropertyHiddenByValue("SelectedButtonType", ButtonType.Image, true)]
        [PropertyClassification(2, "Text", "Component Settings")]
        public string Text { get { return text; } set { text = value; OnPropertyChanged("Text"); } }

        private ImageInfo image;
        [WritableValue]
        [PropertyHiddenByValue("SelectedButtonType", ButtonType.Image, false)]
        [PropertyClassification(2, "Image", "Component Settings")]
        public ImageInfo Image { get { return image; } set { image = value; OnPropertyChanged("Image"); } }

        /// <summary>
        /// Returns null rather than an empty array when no image is set; otherwise the ImageInfo
        /// supplies its own usages.
        /// </summary>
        public virtual ElementUsageData[] GetElementUsages()
        {
            return this.Image == null ? null : this.Image.GetElementUsages();
        }

        /// <summary>
        /// Public backing field for SelectedButtonType; writing it directly skips the change
        /// notification, and whether the Text and Image editors show is keyed to the property name.
        /// </summary>
        public ButtonType selectedButtonType;

        [PropertyClassification(1, "Select Button Type", "Component Settings")]
        [WritableValue]
        public ButtonType SelectedButtonType { get { return selectedButtonType; } set { selectedButtonType = value; OnPropertyChanged("SelectedButtonType"); } }
    }
}
