/*
 * Defines a canvas container that supports rounded corners. The inherited DesignerCornerRadius and
 * BorderWidth are hidden, and assignments to them are ignored. Instead, the border is set per side
 * through PanelBorder. PanelBorderWidth reports the mean of the four sides, and the border
 * colour's visibility attribute refers to that value by name. BorderDesignerColor and CornerRadius
 * pass straight through to the base class and only add editor and category attributes.
 */
using Decisions.Silverlight.UI.Controls;
using Welnotec.Editors.Attributes;
using System;
using System.Windows;
using System.Windows.Controls;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Designers.Forms.Containers
{
    /// <summary>
    /// Canvas container that supports rounded corners.
    /// </summary>
    public sealed class SilverCurvePanel : SilverCanvas
    {
        /// <summary>
        /// Thickness is a struct, so this starts with all four sides at zero and PanelBorderWidth
        /// at 0.
        /// </summary>
        Thickness borderThickness;

        /// <summary>
        /// The corner radius of the border.
        /// </summary>
        [PropertyHidden]
        public override double DesignerCornerRadius
        {
            get { return base.DesignerCornerRadius; }
            // Assignments are dropped, so the value read is always the base class's.
            set { }
        }

        /// <summary>
        /// The thickness of the border of this container (in pixels).
        /// </summary>
        [PropertyHidden]
        public override double BorderWidth
        {
            get
            {
                return base.BorderWidth;
            }
            // Assignments are dropped; reads return the base class's value unchanged.
            set
            {
                
            }
        }

        /// <summary>
        /// The color of the border.
        /// </summary>
        [PropertyHiddenByValue("PanelBorderWidth", 0d, true)]
        [PropertyEditor("Welnotec.Editors.ColorEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(1, "Border color", new string[] { "Display", "Style" })]
        [WritableValue]
        public override DesignerColor BorderDesignerColor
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

        [WritableValue]
        [PropertyClassification(0, "Border", new string[] { "Display", "Style" })]
        [PropertyEditor("Welnotec.Editors.ThicknessEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public Thickness PanelBorder
        {
            get { return borderThickness; }
            set
            {
                // Thickness equality compares all four sides, so setting an identical border
                // raises nothing.
                if (borderThickness == value)
                    return;

                borderThickness = value;
                OnPropertyChanged("PanelBorder");
                // PanelBorderWidth is derived from the thickness, so its listeners are told as
                // well.
                OnPropertyChanged("PanelBorderWidth");
            }
        }

        [PropertyHidden]
        public double PanelBorderWidth
        {
            get
            {
                // Averages the four sides: Left 2, Top 2, Right 4, Bottom 4 gives (2+2+4+4)/4 = 3,
                // and a single side of 1 with the rest 0 gives 0.25.
                return (borderThickness.Left + borderThickness.Top + borderThickness.Right + borderThickness.Bottom) / 4;
            }
        }

        [PropertyEditor("Welnotec.Editors.CornerRadiusEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(1, "Corner radius", new string[] { "Display", "Style" })]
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
