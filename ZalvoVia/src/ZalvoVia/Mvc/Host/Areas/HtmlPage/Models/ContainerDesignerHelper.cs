/*
 * Builds a CSS border-radius declaration for a designer container and holds the small types that
 * go with it: a four-corner radius value, plain data holders for tab panels and tab folders, and
 * flag helpers on SilverFormComponentPosition. GetBorderStyle reads a CornerRadius and turns it
 * into one style string. The position helpers keep only the requested edge flags that the parent
 * position really has, with a neutral fallback.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using Welnotec.Designers.Forms;
using Welnotec.Designers.Forms.Containers;
using TorveNor.ServiceLayer;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public static class ContainerDesignerHelper
    {
        /// <summary>
        /// Each positive corner is widened by half the border width; zero or negative corners stay
        /// 0. Example: all corners 4 and border width 2 give "border-radius:5px 5px 5px 5px;". The
        /// output order is top-left, top-right, bottom-right, bottom-left, the CSS shorthand order.
        /// </summary>
        public static string GetBorderStyle(ContainerType containerType, CornerRadius cornerRadius, double borderWidth)
        {
            try
            {
                string style = string.Empty;
                // Only TopLeft is tested, and the replacement is uniform, so a tab with TopLeft 0
                // loses any values it had on the other corners and gets 6 on all four.
                if (containerType == ContainerType.Tab && cornerRadius.TopLeft == 0) { cornerRadius = new CornerRadius(6); }

                double BorderRadiusTopLeft = 0;
                double BorderRadiusBottomRight = 0;
                double BorderRadiusTopRight = 0;
                double BorderRadiusBottomLeft = 0;

                // The sum can still be negative when borderWidth is negative: corner 1 with width
                // -4 gives 1 + (-2) = -1, which the format step below clamps to 0.
                if (cornerRadius.TopLeft > 0)
                { BorderRadiusTopLeft = cornerRadius.TopLeft + (borderWidth / 2); }
                if (cornerRadius.TopRight > 0)
                { BorderRadiusTopRight = cornerRadius.TopRight + (borderWidth / 2); }
                if (cornerRadius.BottomRight > 0)
                { BorderRadiusBottomRight = cornerRadius.BottomRight + (borderWidth / 2); }
                if (cornerRadius.BottomLeft > 0)
                { BorderRadiusBottomLeft = cornerRadius.BottomLeft + (borderWidth / 2); }

                // InvariantCulture keeps a '.' decimal separator, e.g. "5.5px", whatever the
                // server culture is.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "border-radius:{0}px {1}px {2}px {3}px;",
                    BorderRadiusTopLeft < 0 ? 0 : BorderRadiusTopLeft,
                    BorderRadiusTopRight < 0 ? 0 : BorderRadiusTopRight,
                    BorderRadiusBottomRight < 0 ? 0 : BorderRadiusBottomRight,
                    BorderRadiusBottomLeft < 0 ? 0 : BorderRadiusBottomLeft);
            }
            catch (Exception)
            {
                // Any exception falls back to square corners.
                return "border-radius:0px 0px 0px 0px;";
            }
        }
    }

        /// <summary>
        /// The default value of this struct has every corner at 0, which GetBorderStyle renders as
        /// no rounding.
        /// </summary>
        public struct CornerRadius
        {
            /// <summary>
            /// The ": this()" call zero-fills the struct first, which C# requires before
            /// auto-property setters may run inside a struct constructor.
            /// </summary>
            public CornerRadius(double uniformValue)  : this()
            {                
                BottomLeft = uniformValue;
                BottomRight = uniformValue;
                TopLeft = uniformValue;
                TopRight = uniformValue;
            }

            /// <summary>
            /// Parameter order is bottom-left, bottom-right, top-left, top-right, which is not the
            /// CSS order that GetBorderStyle writes.
            /// </summary>
            public CornerRadius(double bottomLeft, double bottomRight, double topLeft, double topRight) : this() 
            {                
                BottomLeft = bottomLeft;
                BottomRight = bottomRight;
                TopLeft = topLeft;
                TopRight = topRight;
            }

            public double BottomLeft { get; set; }
            public double BottomRight { get; set; }
            public double TopLeft { get; set; }
            public double TopRight { get; set; }
       }

       /// <summary>
       /// TabContainerControlHolder stores lists of these per component and finds entries by
       /// TabPanelId.
       /// </summary>
       public class TabContainerControlPanelData
        {
            public string TabPanelId = string.Empty;
            public object Component = null;
            public SilverlightComponentModel ParentModel = null;            
        }

       public class TabFolderModel
       {
           public string FolderId = string.Empty;
           public string DefaultPageName = string.Empty;
           public bool IsSlPage = false;
           public bool IsDrillView = false;
           public bool IsFromDialog = false;
       }

        internal static class PositionExtenders
        {
            /// <summary>
            /// True only when every bit of value is also set in position.
            /// </summary>
            internal static bool TestValue(this SilverFormComponentPosition position, SilverFormComponentPosition value)
            {
                return ((position & value) == value);
            }

            /// <summary>
            /// Keeps Top and/or Bottom only when that edge is both requested and set in position;
            /// if neither survives, the child is Middle. Example: position Top|Left with top true
            /// gives Top; with top false it gives Middle.
            /// </summary>
            internal static SilverFormComponentPosition GetVerticalChildPosition(this SilverFormComponentPosition position, bool top, bool bottom)
            {
                SilverFormComponentPosition returnValue = SilverFormComponentPosition.None;
                if (top && TestValue(position, SilverFormComponentPosition.Top))
                    returnValue |= SilverFormComponentPosition.Top;
                if (bottom && TestValue(position, SilverFormComponentPosition.Bottom))
                    returnValue |= SilverFormComponentPosition.Bottom;
                if (returnValue == SilverFormComponentPosition.None)
                    returnValue = SilverFormComponentPosition.Middle;
                return returnValue;
            }

            /// <summary>
            /// Same rule for the horizontal edges: Left and/or Right when both requested and
            /// present, otherwise Center.
            /// </summary>
            internal static SilverFormComponentPosition GetHorizontalChildPosition(this SilverFormComponentPosition position, bool left, bool right)
            {
                SilverFormComponentPosition returnValue = SilverFormComponentPosition.None;
                if (left && TestValue(position, SilverFormComponentPosition.Left))
                    returnValue |= SilverFormComponentPosition.Left;
                if (right && TestValue(position, SilverFormComponentPosition.Right))
                    returnValue |= SilverFormComponentPosition.Right;
                if (returnValue == SilverFormComponentPosition.None)
                    returnValue = SilverFormComponentPosition.Center;
                return returnValue;
            }
        }

}
