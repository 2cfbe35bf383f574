/*
 * Defines a "previous" base class that offers no outcome names through a virtual property, and
 * three buttons built on it: a text button, an image button and a hyperlink. The text button and
 * the hyperlink both use ComponentName as their Text. The hyperlink also hides ComponentName with
 * "new" so that a change to either name raises notifications for both "ComponentName" and "Text".
 * The font attribute setters swap a null value for a new LabelAttributes.
 */
using System;
using System.ServiceModel;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities.validation.Rules;

using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public abstract class BasePreviousButton<T> : ContentBase<T>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormOutcomePathProvider
    {
        public virtual string[] PossibleOutcomeNames
        {
            // Returns an empty array, so these buttons add no outcome path unless a derived class
            // overrides this property.
            get { return new String[] { }; }
        }
    }


    public sealed class SilverPreviousButton : BasePreviousButton<object>
    {
        LabelAttributes buttonFontAttributes;
        
        [EmptyStringRule(BreakLevel.Minor)]
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                // Text is stored in ComponentName, so renaming the component relabels the button.
                return this.ComponentName;
            }
            set
            {
                this.ComponentName = value;
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Button Font Attributes", new String[] { "Common" })]
        [WritableValue]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // A null assignment becomes a new LabelAttributes, but the getter returns null
                // before the first assignment.
                if (value == null) buttonFontAttributes = new LabelAttributes();
                else buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }

    public sealed class SilverImagePreviousButton : BasePreviousButton<object>
    {
        private ImageInfo imageInfo;

        [PropertyClassification(1, "Image", new String[] { "Common" })]
        [WritableValue]
        public ImageInfo ImageInfo
        {
            get
            {
                return imageInfo;
            }
            set
            {
                // Stores null as given and always raises "ImageInfo", even for an unchanged value.
                imageInfo = value;
                OnPropertyChanged("ImageInfo");
            }
        }
    }

    public sealed class SilverHyperLinkPreviousButton : BasePreviousButton<object>
    {
        LabelAttributes buttonFontAttributes;

        [WritableValue]
        [EmptyStringRule(BreakLevel.Trivial)]
        [PropertyClassification(1, "Text", new string[] { "Common" })]
        public string Text
        {
            get
            {
                return this.ComponentName;
            }
            set
            {
                // Assigns through the hiding ComponentName below, which already raises both
                // notifications, so each is raised from both setters.
                ComponentName = value;
                OnPropertyChanged("ComponentName");
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(0, "Name", new String[] { "Common" })]
        [WritableValue]
        public new string ComponentName
        {
            get
            {
                return base.ComponentName;
            }
            set
            {
                base.ComponentName = value;
                OnPropertyChanged("ComponentName");
                // Also raises "Text" because Text reads ComponentName, so a rename refreshes the
                // label.
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(2, "Button Font Attributes", new String[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get
            {
                return buttonFontAttributes;
            }
            set
            {
                // A null value becomes a new LabelAttributes; the field stays null until a setter
                // call first happens.
                if (value == null) buttonFontAttributes = new LabelAttributes();
                else buttonFontAttributes = value;
                OnPropertyChanged("TextFont");
            }
        }
    }
}
