/*
 * Builds inline CSS and layout class names for rendering a form label. GetStyle reads font, color,
 * decoration and gradient settings from the label attributes and joins them into one style string.
 * GetClassNameForHorizontalAlignment maps the same alignment enum to CSS class names.
 * BackgroundFormModel only holds a parent component model and its child component models.
 */
using Decisions.Silverlight.UI.Utilities;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Utilities;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public class FormLabelHelper
    { 
        public static string GetStyle(LabelAttributes Attributes, global::Welnotec.Components.LabelAlignment labelAlignment)
        {
            string fontFamily = Attributes.FontFamily;
            string fontWeight = "Normal";
            string fontStyle = "Normal";
            // A null color name falls back to black.
            string color = Attributes.LabelColor.ColorName == null ? "#000000" : Attributes.LabelColor.ColorName;
            string textDecoration = "none";
            // The size is formatted with the invariant culture below, so 12.5 always renders as
            // "12.5px" and never with a comma.
            double fontSize = (double)Attributes.FontSize;
            // Despite its name, this value is what fills the CSS color property; it starts as the
            // raw color and may be shortened below.
            string labelBackGroundColor = color;
            // The enum name goes straight into text-align, so Left yields "text-align:Left;".
            string textAlign = labelAlignment.ToString();

            // Colors longer than seven characters with a '#' are taken to carry two extra leading
            // characters. These are dropped, so "#FF112233" becomes "#112233".
            if (color.Contains('#') && color.Length > 7)
            {
                labelBackGroundColor = "#" + color.Substring(3);
            }

            if (Attributes.IsBold)
            {
                fontWeight = "Bold";
            }
            if (Attributes.IsItalic)
            {
                // The leading space is kept inside the value; CSS ignores it after "font-style:".
                fontStyle = " Italic";
            }
            if (Attributes.IsUnderlined)
            {
                textDecoration = "underline";
            }
            string controlStyle = string.Empty;

            controlStyle += string.Format(System.Globalization.CultureInfo.InvariantCulture, "width:100%;height:100%;border: 0px;overflow:hidden;font-family:{0};font-weight:{1};font-style:{2};color:{3};text-decoration:{4};font-size:{5}px;text-align:{6};", fontFamily, fontWeight, fontStyle, labelBackGroundColor, textDecoration, fontSize, textAlign);

            string linearGradientStyle = string.Empty;
            // A gradient is added only when a definition exists, and it is appended after the base
            // declarations.
            if (Attributes.LabelColor.GradientDefinition != null)
            {
                linearGradientStyle = Helpers.GetStyleForLinearGradientColor(Attributes.LabelColor.GradientDefinition, Attributes.LabelColor.GradientDirection, false, false);
            }

            controlStyle += linearGradientStyle;
            return controlStyle;
        }

       public static string GetClassNameForHorizontalAlignment(global::Welnotec.Components.LabelAlignment labelAlignment)
       {
           string horizontalAlignment = labelAlignment.ToString();
           string styleClassName = string.Empty;
           // Only Left, Right and Center are handled; any other alignment throws.
           switch (horizontalAlignment)
           {
                   case "Left":
                       styleClassName = "Display_Vertically_Left_In_Center_Of_Div Action-text-center";
                       break;
                   case "Right":
                       // Right and Center map to the same class, so right-aligned labels are laid
                       // out as centered ones here.
                       styleClassName = "Display_In_Center_Of_Div";
                       break;
                   case "Center":
                       styleClassName = "Display_In_Center_Of_Div";
                       break;
                   default:
                       throw (new System.ArgumentOutOfRangeException());
           }
           return styleClassName;
       }
    }

    /// <summary>
    /// Plain holder that pairs a parent component model with its child component models.
    /// </summary>
    public class BackgroundFormModel
    {
        public SilverlightComponentModel ParentModel { get; set; }

        public SilverlightComponentModel[] ComponentModels { get; set; }
    }
}
