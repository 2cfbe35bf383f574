/*
 * Configures a curved canvas panel whose border is set as a per-side Thickness instead of through
 * the base width and corner-radius settings. The base DesignerCornerRadius and BorderWidth setters
 * discard their input and are hidden. PanelBorder raises change notices for itself and for the
 * derived PanelBorderWidth, and that average width keys the visibility of the border-color editor.
 */
namespace Welnotec.Designers.Forms.Containers
{
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using System.Windows;
    using TorveNor.Design.ConfigurationStorage.Attributes;

    public sealed class SilverCurvePanel : SilverCanvas
    {
        private Thickness borderThickness;

        [PropertyHidden]
        public override double DesignerCornerRadius
        {
            get
            {
                return base.DesignerCornerRadius; 
            }
            // Assignments are ignored, while reads still return the base value.
            set 
            {
                //no effect
            }
        }

        [PropertyHidden]
        public override double BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            // Assignments are dropped, so the border width comes only from PanelBorder.
            set
            {
                //no effect
            }
        }

        /// <summary>
        /// Visibility is tied to PanelBorderWidth compared against 0.0, so whether the color editor
        /// shows depends on the thickness set in PanelBorder.
        /// </summary>
        [PropertyClassification(1, "Border color", "Display", "Style")]
        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyHiddenByValue("PanelBorderWidth", 0.0, true)]
        [WritableValue]
        public override Decisions.Silverlight.UI.Utilities.DesignerColor BorderDesignerColor
        {
            get
            {
                return base.BorderDesignerColor;
            }
            set
            {
                base.BorderDesignerColor = value;
            }
        }

        [PropertyEditor("Welnotec.Editors.ThicknessEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(0, "Border", "Display", "Style")]
        [WritableValue]
        public Thickness PanelBorder
        {
            get
            {
                return this.borderThickness;
            }
            set
            {
                // Equal thicknesses return early, so no change notice is raised.
                if (this.borderThickness == value)
                {
                    return; // no change -- do nothing.
                }
                this.borderThickness = value;
                this.OnPropertyChanged("PanelBorder");
                // PanelBorderWidth has no setter and is computed from the thickness, so its change
                // has to be announced here.
                this.OnPropertyChanged("PanelBorderWidth");
            }
        }

        [PropertyHidden]
        public double PanelBorderWidth
        {
            get
            {
                // The mean of the four sides. For example, Left 1, Top 2, Right 3 and Bottom 2
                // give 8 / 4 = 2.
                return (borderThickness.Left + borderThickness.Top + borderThickness.Right + borderThickness.Bottom )/4;
            }
        }

        /// <summary>
        /// Unlike DesignerCornerRadius, this corner radius stays editable with its own editor and
        /// is stored through the base property.
        /// </summary>
        [PropertyEditor("Welnotec.Editors.CornerRadiusEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(1, "Corner radius", "Display", "Style")]
        [WritableValue]
        public override CornerRadius CornerRadius
        {
            get
            {
                return base.CornerRadius;
            }
            set
            {
                base.CornerRadius = value;
            }
        }

    }
}
