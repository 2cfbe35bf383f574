/*
 * Converts DesignerColor values into CSS strings and System.Drawing colours, compares two
 * DesignerColors field by field, and cycles through a fixed palette of solid colours. Solid
 * colours are turned into "rgba(r, g, b, a)" text, while gradient and theme styles come from
 * Helpers. GenerateColor keeps its place in the palette through a caller-held index passed by ref.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Utilities;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;

namespace ZalvoVia.Mvc.Host.Helpers;

public static class DesignerColorUtilities
{

    /// <summary>
    /// Sixteen fully opaque solid colours that GenerateColor steps through in order.
    /// </summary>
    private static DesignerColor[] colors = new[]
    {
        new DesignerColor(){ColorName = "#659CD2", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#C45F41", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#FFCF2D", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#8AC153", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#A9A3BD", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#B1A1B1", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#9DC2B3", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#B5B5B5", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#98C1DC", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#C1C0AE", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#ADBDC0", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#2F8CE2", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#DCDCDC", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#F4F4F4", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#F4F4F4", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
        new DesignerColor(){ColorName = "#A3A3A3", Type = ThemeGradientType.SOLID_COLOR, Opacity = 1.0d},
    };

    /// <summary>
    /// Returns null for a null or non-solid colour. Otherwise it returns rgba text; for example,
    /// "#FF0000" at opacity 0.5 gives "rgba(255, 0, 0, 0.5)".
    /// </summary>
    public static string GetColorString(this DesignerColor color)
    {
        if (color is null || color.Type != ThemeGradientType.SOLID_COLOR) return null;
        return ConvertToSolidColorBrush(color);
    }

    /// <summary>
    /// Two nulls count as equal, and one null against a non-null does not. Otherwise it compares
    /// Type, ColorName, Opacity, ThemeBrushKey and GradientDirection, then the gradient stop arrays
    /// through ArrayUtilities.AreEqual.
    /// </summary>
    public static bool AreEquals(DesignerColor x, DesignerColor y)
    {
        if (x is null && y is null)
            return true;

        else if (x is null && y is not null)
            return false;

        else if (x is not null && y is null)
            return false;

        else if (x.Type != y.Type)
            return false;

        else if (x.ColorName != y.ColorName)
            return false;

        else if (x.Opacity != y.Opacity)
            return false;

        else if (x.ThemeBrushKey != y.ThemeBrushKey)
            return false;

        else if (x.GradientDirection != y.GradientDirection)
            return false;

        else if (!ArrayUtilities.AreEqual(x.GradientDefinition, y.GradientDefinition))
            return false;

        else return true;
    }



    private static string ConvertToSolidColorBrush(DesignerColor color)
    {
        if (color.Type != ThemeGradientType.SOLID_COLOR) throw new ArgumentException("color is not a SolidColorBrush");
        return HtmlColorToRgba(color.ColorName, color.Opacity);
    }

    private static string HtmlColorToRgba(string color, double opacity)
    {
        // ColorTranslator.FromHtml parses "#RRGGBB" as well as named HTML colours.
        var rgbColor = ColorTranslator.FromHtml(color);
        // Opacity is written with the invariant culture's number format, so 0.5 always comes
        // out as "0.5".
        return $"rgba({rgbColor.R}, {rgbColor.G}, {rgbColor.B}, {opacity.ToString(CultureInfo.InvariantCulture)})";
    }

    /// <summary>
    /// A null index starts at -1, so the first call returns entry 0. Each later call advances by
    /// one and wraps, so 15 goes to 0. The index is written back to the caller, and the returned
    /// object is the palette entry itself.
    /// </summary>
    public static DesignerColor GenerateColor(ref int? currentIndex)
    {
        currentIndex = GetIndexOfNextSuitableDesignerColor(currentIndex ?? -1);
        return colors[currentIndex.Value];
    }

    private static int? GetIndexOfNextSuitableDesignerColor(int startIndex)
    {
        int newIndex = startIndex;

        do
        {
            // With 16 entries the loop runs once; it repeats only if stepping lands back on the
            // start, which happens for a one-entry palette.
            newIndex = (newIndex + 1) % colors.Count();
        } while (startIndex == newIndex);

        return newIndex;
    }

    /// <summary>
    /// Strips '#'. An 8-character value reads alpha from its first two digits, so "#80FF0000" gives
    /// A=128, R=255, G=0, B=0; otherwise alpha is 255.
    /// </summary>
    public static Color HexColor(string hex)
    {
        hex = hex.Replace("#", "");
        byte a = 255;
        byte r = 255;
        byte g = 255;
        byte b = 255;
        int start = 0;
        //handle ARGB strings (8 characters long) 
        if (hex.Length == 8)
        {
            // This parse is outside the try, so bad alpha digits throw.
            a = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
            start = 2;
        }

        //convert RGB characters to bytes
        try
        {
            // Errors are swallowed, and any channel not yet parsed keeps 255. For example, "#FFF"
            // parses R, then fails on G, giving white.
            r = byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber);
            g = byte.Parse(hex.Substring(start + 2, 2), NumberStyles.HexNumber);
            b = byte.Parse(hex.Substring(start + 4, 2), NumberStyles.HexNumber);
        }
        catch
        {
        }

        return Color.FromArgb(a, r, g, b);
    }

    /// <summary>
    /// Returns an empty string for null, RADIAL or any unhandled type. Solid colours become
    /// "background:rgba…;", and gradient and theme styles come from Helpers.
    /// </summary>
    public static string GetCssFromColor(DesignerColor color)
    {
        string bgstyle = string.Empty;
        if (color is null)
        {
            return bgstyle;
        }

        switch (color.Type)
        {
            case ThemeGradientType.SOLID_COLOR:
                bgstyle = $"background:{HtmlHelperExtensions.GetRGBAColor(null, color.ColorName, color.Opacity)};";
                break;
            case ThemeGradientType.GRADIENT:
                bgstyle = Helpers.GetStyleForLinearGradientColor(color.GradientDefinition, color.GradientDirection, false, false);
                break;
            case ThemeGradientType.RADIAL:
                break;
            case ThemeGradientType.THEME:
                bgstyle = Helpers.GetStyleForThemeKey(color.ThemeBrushKey, color.GradientDirection, false, false, false,
                    false);
                break;
            default:
                bgstyle = string.Empty;
                break;
        }

        return bgstyle;
    }
}
