/*
 * Compares, merges and strips cell template styles. The static Equals overloads compare two
 * CellTemplateStyle, LabelAttributes or CellTextTemplate values field by field: two nulls count as
 * equal and a single null counts as unequal. Each NotEquals negates its matching Equals.
 * MergeWidth fills the unset fields of one style from another, and ResetToDefault does the reverse
 * by clearing the fields of a style that match another, leaving only what differs from the base.
 * Both treat a field that holds zero, false, null or the default enum value as unset.
 */
using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix.IntersectionTemplate;
using Decisions.Silverlight.UI.Utilities;

using DesignerColorUtilities = ZalvoVia.Mvc.Host.Helpers.DesignerColorUtilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public static class CellTemplateStyleUtils
    {
        /// <summary>
        /// Returns false at the first field that differs. Colours are compared with
        /// DesignerColorUtilities.AreEquals and text attributes with the LabelAttributes overload
        /// of NotEquals.
        /// </summary>
        public static bool Equals(CellTemplateStyle x, CellTemplateStyle y)
        {
            #region null check

            // After these three checks both arguments are non-null, so the field reads below never
            // run against a null style.
            if (x == null && y == null)
                return true;

            if (x == null && y != null)
                return false;

            if (x != null && y == null)
                return false;

            #endregion

            if (x.MarginLeft != y.MarginLeft)
                return false;

            if (x.MarginTop != y.MarginTop)
                return false;

            if (x.MarginRight != y.MarginRight)
                return false;

            if (x.MarginBottom != y.MarginBottom)
                return false;

            if (x.HasBorder != y.HasBorder)
                return false;

            if (!DesignerColorUtilities.AreEquals(x.Border, y.Border))
                return false;

            if (x.HasBackground != y.HasBackground)
                return false;

            if (!DesignerColorUtilities.AreEquals(x.Background, y.Background))
                return false;

            if (NotEquals(x.TextAttributes, y.TextAttributes))
                return false;

            if (x.HorizontalAlignment != y.HorizontalAlignment)
                return false;

            if (x.VerticalAlignment != y.VerticalAlignment)
                return false;

            if (x.Width != y.Width)
                return false;

            if (x.Height != y.Height)
                return false;

            if (x.TextMaxChars != y.TextMaxChars)
                return false;

            if (x.TextWrapping != y.TextWrapping)
                return false;

            return true;
        }

        public static bool NotEquals(CellTemplateStyle x, CellTemplateStyle y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Compares font family, size, label colour and the bold, italic and underline flags, using
        /// the same null rules as the style overload.
        /// </summary>
        public static bool Equals(LabelAttributes x, LabelAttributes y)
        {
            #region null check

            if (x == null && y == null)
                return true;

            if (x == null && y != null)
                return false;

            if (x != null && y == null)
                return false;

            #endregion

            if (x.FontFamily != y.FontFamily)
                return false;

            if (x.FontSize != y.FontSize)
                return false;

            if (!DesignerColorUtilities.AreEquals(x.LabelColor, y.LabelColor))
                return false;

            if (x.IsBold != y.IsBold)
                return false;

            if (x.IsItalic != y.IsItalic)
                return false;

            if (x.IsUnderlined != y.IsUnderlined)
                return false;

            return true;
        }

        public static bool NotEquals(LabelAttributes x, LabelAttributes y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Two text templates are equal when both are null or when their Text values compare equal
        /// with ==.
        /// </summary>
        public static bool Equals(CellTextTemplate x, CellTextTemplate y)
        {
            #region null check

            if (x == null && y == null)
                return true;

            if (x == null && y != null)
                return false;

            if (x != null && y == null)
                return false;

            #endregion

            if (x.Text != y.Text)
                return false;

            return true;
        }

        public static bool NotEquals(CellTextTemplate x, CellTextTemplate y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Each Default property returns the zero value of its enum. MergeWidth reads that value as
        /// "not set", and ResetToDefault writes it back when clearing a field.
        /// </summary>
        private static TemplateVerticalAlignment DefaultVerticalAlignment
        {
            get { return default(TemplateVerticalAlignment); }
        }

        private static TemplateHorizontalAlignment DefaultHorizontalAlignment
        {
            get { return default(TemplateHorizontalAlignment); }
        }

        private static TextWrapping DefaultTextWrapping
        {
            get { return default(TextWrapping); }
        }

        /// <summary>
        /// Builds a style with a new LabelAttributes and default alignments. Margins, flags,
        /// colours and sizes keep whatever CellTemplateStyle's constructor gives them.
        /// </summary>
        public static CellTemplateStyle GetDefaultTemplateStyle()
        {
            return new CellTemplateStyle { TextAttributes = new LabelAttributes(), HorizontalAlignment = DefaultHorizontalAlignment, VerticalAlignment = DefaultVerticalAlignment };
        }

        /// <summary>
        /// Copies a field from style into current only when current still holds the unset value and
        /// style does not, so values already set in current win. For example, current.MarginLeft 0
        /// with style.MarginLeft 4 becomes 4, while current.MarginLeft 2 stays 2. A value
        /// deliberately set to 0, false or the default enum looks the same as unset and is
        /// overwritten. current must not be null, because it is dereferenced.
        /// </summary>
        public static void MergeWidth(this CellTemplateStyle current, CellTemplateStyle style)
        {
            // A null source leaves current untouched.
            if (style == null)
                return;

            // This calls CellTemplateStyle's own instance Equals, not the static field-by-field
            // overload of this class. When it reports a match, nothing is copied.
            if (current.Equals(style))
                return;

            #region margin

            if (current.MarginLeft == 0 && style.MarginLeft != 0)
                current.MarginLeft = style.MarginLeft;

            if (current.MarginTop == 0 && style.MarginTop != 0)
                current.MarginTop = style.MarginTop;

            if (current.MarginRight == 0 && style.MarginRight != 0)
                current.MarginRight = style.MarginRight;

            if (current.MarginBottom == 0 && style.MarginBottom != 0)
                current.MarginBottom = style.MarginBottom;

            #endregion

            #region border

            // Flags only move from false to true; the merge never turns off a flag that is already
            // true in current.
            if (current.HasBorder == false && style.HasBorder)
                current.HasBorder = style.HasBorder;

            if (current.Border == null && style.Border != null)
                current.Border = style.Border;

            #endregion

            #region background

            if (current.HasBackground == false && style.HasBackground)
                current.HasBackground = style.HasBackground;

            if (current.Background == null && style.Background != null)
                current.Background = style.Background;

            #endregion

            #region text

            // The whole LabelAttributes value is taken when current has none; its members are not
            // merged one by one.
            if (current.TextAttributes == null && style.TextAttributes != null)
                current.TextAttributes = style.TextAttributes;

            #endregion

            #region HorizontalAlignment

            if (current.HorizontalAlignment == DefaultHorizontalAlignment && style.HorizontalAlignment != DefaultHorizontalAlignment)
                current.HorizontalAlignment = style.HorizontalAlignment;

            #endregion

            #region VerticalAlignment

            if (current.VerticalAlignment == DefaultVerticalAlignment && style.VerticalAlignment != DefaultVerticalAlignment)
                current.VerticalAlignment = style.VerticalAlignment;

            #endregion

            #region width

            if (current.Width == null && style.Width != null)
                current.Width = style.Width;

            #endregion

            #region height

            if (current.Height == null && style.Height != null)
                current.Height = style.Height;

            #endregion

            #region text

            if (current.TextMaxChars == null && style.TextMaxChars != null)
                current.TextMaxChars = style.TextMaxChars;

            #endregion

            #region wrap

            if (current.TextWrapping == DefaultTextWrapping && style.TextWrapping != DefaultTextWrapping)
                current.TextWrapping = style.TextWrapping;

            #endregion
        }

        /// <summary>
        /// Strips from current every field that style already supplies, returning each to its unset
        /// value. When current equals style, every field is cleared. Otherwise only fields with
        /// matching values are cleared: current.MarginTop 4 against style 4 becomes 0, while 6
        /// stays 6. A null style leaves current unchanged.
        /// </summary>
        public static void ResetToDefault(this CellTemplateStyle current, CellTemplateStyle style)
        {
            if (style == null)
                return;

            // Uses the same instance Equals check as MergeWidth; a match resets all fields at
            // once.
            if (current.Equals(style))
            {
                #region margin

                current.MarginLeft = current.MarginTop = current.MarginRight = current.MarginBottom = 0;

                #endregion

                #region border

                current.HasBorder = current.HasBackground = false;
                current.Border = current.Background = null;

                #endregion

                #region text

                current.TextAttributes = null;

                #endregion

                #region HorizontalAlignment

                current.HorizontalAlignment = DefaultHorizontalAlignment;

                #endregion

                #region VerticalAlignment

                current.VerticalAlignment = DefaultVerticalAlignment;

                #endregion

                #region width

                current.Width = null;

                #endregion

                #region height

                current.Height = null;

                #endregion

                #region text

                current.TextMaxChars = null;

                #endregion

                #region wrap

                current.TextWrapping = DefaultTextWrapping;

                #endregion
            }
            else
            {
                #region margin

                if (current.MarginLeft == style.MarginLeft)
                    current.MarginLeft = 0;

                if (current.MarginTop == style.MarginTop)
                    current.MarginTop = 0;

                if (current.MarginRight == style.MarginRight)
                    current.MarginRight = 0;

                if (current.MarginBottom == style.MarginBottom)
                    current.MarginBottom = 0;

                #endregion

                #region border

                // A matching flag is set to false whatever the shared value, so false with false
                // stays false and true with true becomes false.
                if (current.HasBorder == style.HasBorder)
                    current.HasBorder = false;

                if (DesignerColorUtilities.AreEquals(current.Border, style.Border))
                    current.Border = null;

                if (current.HasBackground == style.HasBackground)
                    current.HasBackground = false;

                if (DesignerColorUtilities.AreEquals(current.Background, style.Background))
                    current.Background = null;

                #endregion

                #region text

                // Resolves to the static LabelAttributes overload, so attributes are compared
                // field by field, and two nulls also count as a match.
                if (Equals(current.TextAttributes, style.TextAttributes))
                    current.TextAttributes = null;

                #endregion

                #region HorizontalAlignment

                if (current.HorizontalAlignment == style.HorizontalAlignment)
                    current.HorizontalAlignment = DefaultHorizontalAlignment;

                #endregion

                #region VerticalAlignment

                if (current.VerticalAlignment == style.VerticalAlignment)
                    current.VerticalAlignment = DefaultVerticalAlignment;

                #endregion

                #region width

                // Two null widths also match, which leaves the field null.
                if (current.Width == style.Width)
                    current.Width = null;

                #endregion

                #region height

                if (current.Height == style.Height)
                    current.Height = null;

                #endregion

                #region text

                if (current.TextMaxChars == style.TextMaxChars)
                    current.TextMaxChars = null;

                #endregion

                #region wrap

                if (current.TextWrapping == style.TextWrapping)
                    current.TextWrapping = DefaultTextWrapping;

                #endregion
            }
        }
    }
}
