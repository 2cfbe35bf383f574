/*
 * Finds, for one theme-data object, the brushes, colors and fonts that the default theme's XAML
 * fragment files define but the theme data lacks. A caller sets the theme name through Initlize
 * and then asks for fragment types through LoadFragemtInThemeData. Both run under one lock shared
 * by all instances. The first request reads themes.xml and keeps the theme flagged IsDefault, and
 * a fragment type already recorded as loaded is skipped until the name changes. Each matching
 * fragment file is scanned, and entries whose keys are absent from the theme data go to
 * BrushesNotInTheme, ColorsNotInTheme or FontsInTheme, which stay null until something is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using TorveNor;
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.MVC.Host.Controllers
{
    /// <summary>
    /// Holds per-instance theme state; the static ThemeLocker serializes fragment loading and
    /// re-initialization across every instance.
    /// </summary>
    public class ThemeHelper
    {
        /// <summary>
        /// Attribute names read from the theme and fragment elements of themes.xml.
        /// </summary>
        private const string NAME_ATTRIBUTE = "Name";
        private const string TYPE_ATTRIBUTE = "Type";
        private const string PATH_ATTRIBUTE = "Path";
        private const string IS_DEFAULT_ATTRIBUTE = "IsDefault";
        private const string DEPENDS_ON_ATTRIBUTE = "DependsOn";
        private const string USE_IN_DEFINITION_ATTRIBUTE = "UseInDefinition";

        /// <summary>
        /// Theme chosen from themes.xml; loaded lazily on the first fragment request and not
        /// cleared by Initlize.
        /// </summary>
        private Theme _theme;
        public List<FragmentType> LoadedFragments { get; private set; }
        public List<ThemeBrush> BrushesNotInTheme { get; private set; }
        public List<ThemeColor> ColorsNotInTheme { get; private set; }
        public List<ThemeFont> FontsInTheme { get; private set; }
        /// <summary>
        /// Starts as "Default", so a first Initlize call with "Default" changes nothing and
        /// LoadedFragments stays null.
        /// </summary>
        private string _themeName = "Default";

        /// <summary>
        /// The locker guards LoadedFragments, _theme, Initlize and LoadFragemtInThemeData in a multithreaded environment to avoid race conditions when multiple threads request the same theme
        /// </summary>
        private static readonly object ThemeLocker = new object();

        public void LoadFragemtInThemeData(FragmentType fragmentType, ThemeData themeData)
        {
            lock (ThemeLocker)
            {
                // A fragment type already recorded is skipped, so repeated requests don't append
                // duplicate entries to the result lists.
                if (LoadedFragments != null && LoadedFragments.Contains(fragmentType))
                    return;

                if (_theme == null)
                {
                    // themes.xml is read only while no theme is held, so at most once per instance
                    // unless no default theme was found.
                    LoadTheme();
                }

                LoadFragment(themeData, fragmentType);

            }
        }

        public void Initlize(ThemeData themeData, string themeName)
        {
            lock (ThemeLocker)
            {
                if (_themeName != themeName)
                {
                    _themeName = themeName;
                    // For "Default", Brushes and Colors are marked as already loaded, so later
                    // requests for them return at once and only other types get read; any other
                    // name clears the record so every type loads again.
                    LoadedFragments = themeName == "Default" ? new List<FragmentType>() { FragmentType.Brushes, FragmentType.Colors } : null;
                    // FontsInTheme is reset with the other lists, so fonts are collected afresh
                    // for the new theme.
                    FontsInTheme = null;
                    BrushesNotInTheme = null;
                    ColorsNotInTheme = null;
                }
            }
        }

        private static IEnumerable<Theme> GetThemes(string themeFilePath)
        {
            List<Theme> themes = new List<Theme>(1);

            // XElement.Load throws if the file is missing or not well-formed XML; each child of
            // the root becomes one theme.
            XElement root = XElement.Load(themeFilePath);
            foreach (XElement element in root.Elements())
                themes.Add(new Theme()
                {
                    Name = (element.Attribute(NAME_ATTRIBUTE) != null) ? element.Attribute(NAME_ATTRIBUTE).Value : null,
                    Path = (element.Attribute(PATH_ATTRIBUTE) != null) ? element.Attribute(PATH_ATTRIBUTE).Value : null,
                    IsDefault = (element.Attribute(IS_DEFAULT_ATTRIBUTE) != null) ? XmlConvert.ToBoolean(element.Attribute(IS_DEFAULT_ATTRIBUTE).Value) : false,
                    Fragments = new List<Fragment>(GetFragmentsFromThemeElement(element))
                });

            return themes;
        }

        private static IEnumerable<Fragment> GetFragmentsFromThemeElement(XElement themeElement)
        {
            List<Fragment> fragments = new List<Fragment>();

            // Fragment elements are grandchildren of the theme element, one level of container
            // below it; the theme's Path and each fragment's Path and Type are required, and Type
            // is matched to FragmentType ignoring case.
            foreach (XElement element in themeElement.Elements().Elements())
                fragments.Add(new Fragment()
                {
                    Path = Path.Combine(themeElement.Attribute(PATH_ATTRIBUTE).Value, element.Attribute(PATH_ATTRIBUTE).Value),
                    Type = (FragmentType)Enum.Parse(typeof(FragmentType), element.Attribute(TYPE_ATTRIBUTE).Value, true),
                    Name = (element.Attribute(NAME_ATTRIBUTE) == null) ? null : element.Attribute(NAME_ATTRIBUTE).Value,
                    DependsOn = (element.Attribute(DEPENDS_ON_ATTRIBUTE) == null) ? null : element.Attribute(DEPENDS_ON_ATTRIBUTE).Value,
                    UseInThemeDefinition = (element.Attribute(USE_IN_DEFINITION_ATTRIBUTE) != null) ? XmlConvert.ToBoolean(element.Attribute(USE_IN_DEFINITION_ATTRIBUTE).Value) : false
                });

            return fragments;
        }

        private void LoadTheme()
        {
            string themeFilePath = Path.Combine(WebPhysicalPath, "themes.xml");
            var themes = GetThemes(themeFilePath);
            // Only the first theme with IsDefault true is kept, whatever _themeName holds; with
            // none, _theme stays null and LoadFragment reads no files but still records the type
            // as loaded.
            _theme = themes.FirstOrDefault(t => t.IsDefault);
        }

        private static XNamespace KeyNamespace
        {
            // XAML namespace, so color entries are matched on their x:Key attribute, while brushes
            // and fonts use a plain Key attribute.
            get { return (XNamespace)"http://schemas.microsoft.com/winfx/2006/xaml"; }
        }

        private static string WebPhysicalPath
        {
            get
            {
                //This is a scenario for nunit tests
                if (HttpContext.Current != null)
                    return Path.Combine(Directory.GetParent(HttpContext.Current.Server.MapPath("~")).FullName, "SLUI");
                return Directory.GetCurrentDirectory();
            }
        }

        /// <summary>
        /// Loads the default theme's fragment files of the given type and collects the entries that are missing from the theme data.
        /// </summary>
        private void LoadFragment(ThemeData themeData, FragmentType fragmentType)
        {
            if (_theme != null)
            {
                // Only fragments flagged UseInDefinition and of the requested type are read; the
                // branches below choose the key format for that type.
                foreach (Fragment fragment in _theme.Fragments.Where(f => f.UseInThemeDefinition && f.Type == fragmentType))
                {
                    string fragmentPath = string.Format("{0}/{1}", WebPhysicalPath, fragment.Path);
                    XElement fragmentXml = XElement.Load(fragmentPath);

                    if (fragmentType == FragmentType.Brushes)
                        AddKeyedBrushes(fragmentXml, themeData);

                    if (fragmentType == FragmentType.Colors)
                        AddKeyedColor(fragmentXml, themeData);

                    if (fragmentType == FragmentType.Fonts)
                        AddKeyedFont(fragmentXml, themeData);
                }
            }

            if (LoadedFragments == null)
                LoadedFragments = new List<FragmentType>();

            // Recorded even when no file matched, so the type is not looked at again until
            // Initlize changes the theme name.
            LoadedFragments.Add(fragmentType);
        }

        /// <summary>
        /// This function takes an element and converts to the ThemeBrush object by assigning the Key of the element to the Category, Control and Property attributes and assigning the value of element to the Color or Gradiant attribute of ThemeBrush object.
        /// </summary>

        private static ThemeBrush ThemeBrushFromXElement(XElement element)
        {
            string key = element.Attribute("Key").Value;
            string value = element.Attribute("Value").Value;
            ThemeBrush b = new ThemeBrush();
            // The last dot segment is Property, the one before it Control, and all earlier ones
            // joined back are Category, e.g. "A.B.Button.Background" gives "A.B", "Button",
            // "Background"; one dot gives an empty Category and no dot makes string.Join throw.
            string[] splitted = key.Split('.');
            b.Category = string.Join(".", splitted, 0, splitted.Length - 2);
            b.Control = splitted[splitted.Length - 2];
            b.Property = splitted[splitted.Length - 1];
            // A value starting with "C" goes to Color and one starting with "G-" to Gradient; any
            // other value leaves both null.
            b.Color = value.StartsWith("C") ? value : null;
            b.Gradient = value.StartsWith("G-") ? value : null;
            return b;
        }

        /// <summary>
        /// If a brush does not exist in the brushes of the theme data, it is added to BrushesNotInTheme.
        /// </summary>

        private void AddKeyedBrushes(XElement root, ThemeData themeData)
        {
            foreach (XElement element in root.Elements())
            {
                XAttribute attKey = element.Attribute("Key");
                // Elements without a Key attribute are skipped rather than failing.
                if (null == attKey)
                    continue;

                string[] splittedKey = attKey.Value.Split('.');
                string category = string.Join(".", splittedKey, 0, splittedKey.Length - 2);
                string control = splittedKey[splittedKey.Length - 2];
                string property = splittedKey[splittedKey.Length - 1];

                // A brush counts as present only when Category, Control and Property all match
                // with ordinal, case-sensitive comparison.
                bool found = themeData.Brushes.Any(b => string.Equals(b.Category, category) &&
                   string.Equals(b.Control, control) && string.Equals(b.Property, property));
                if (!found)
                {
                    if (BrushesNotInTheme == null)
                        BrushesNotInTheme = new List<ThemeBrush>();

                    BrushesNotInTheme.Add(ThemeBrushFromXElement(element));
                }
            }
        }

        private static ThemeColor ThemeColorFromXElement(XElement element)
        {
            return new ThemeColor()
            {
                Name = element.Attribute(KeyNamespace + "Key").Value,
                Color = element.Value
            };
        }

        private void AddKeyedColor(XElement root, ThemeData themeData)
        {
            foreach (XElement element in root.Elements())
            {
                // Every child must carry x:Key; one without it throws a NullReferenceException on
                // the next line instead of being skipped.
                var attKey = element.Attribute(KeyNamespace + "Key");
                string key = attKey.Value;
                // Colors are matched by Name against x:Key, and the element's text becomes the
                // color value.
                bool found = themeData.Colors.Any(b => string.Equals(b.Name, key));
                if (!found)
                {
                    if (ColorsNotInTheme == null)
                        ColorsNotInTheme = new List<ThemeColor>();

                    ColorsNotInTheme.Add(ThemeColorFromXElement(element));
                }
            }
        }

        private void AddKeyedFont(XElement root, ThemeData themeData)
        {
            foreach (XElement element in root.Elements())
            {
                // Key is required here too; a font counts as present when a theme font has the
                // same Name.
                string key = element.Attribute("Key").Value;
                bool found = themeData.Fonts.Any(b => string.Equals(b.Name, key));
                if (!found)
                {
                    if (FontsInTheme == null)
                        FontsInTheme = new List<ThemeFont>();

                    FontsInTheme.Add(ThemeFontFromXElement(element));
                }
            }
        }



        /// <summary>
        /// This function takes an element and converts to the ThemeFont or ThemeLabel object based on the GenerateTextBlock attribute in xaml.
        /// </summary>

        private static ThemeFont ThemeFontFromXElement(XElement element)
        {
            ThemeFont font = new ThemeFont();
            string key = element.Attribute("Key").Value;
            // GenerateTextBlock="true" swaps the plain font for a ThemeLabel with layout and text
            // settings; unset attributes take the defaults below, e.g. NaN width and height,
            // opacity 1 and "Wrap" wrapping.
            Boolean generateTextBlock = (element.Attribute("GenerateTextBlock") != null) ? XmlConvert.ToBoolean(element.Attribute("GenerateTextBlock").Value) : false;
            if (generateTextBlock)
            {
                font = new ThemeLabel()
                {
                    Width = (element.Attribute("Width") != null) ? XmlConvert.ToDouble(element.Attribute("Width").Value) : Double.NaN,
                    Height = (element.Attribute("Height") != null) ? XmlConvert.ToDouble(element.Attribute("Height").Value) : Double.NaN,
                    Visibility = (element.Attribute("Visibility") != null) ? element.Attribute("Visibility").Value : "Visible",
                    Opacity = (element.Attribute("Opacity") != null) ? XmlConvert.ToDouble(element.Attribute("Opacity").Value) : 1d,
                    Cursor = (element.Attribute("Cursor") != null) ? element.Attribute("Cursor").Value : "Arrow",
                    Foreground = (element.Attribute("Foreground") != null) ? element.Attribute("Foreground").Value : null,
                    LineHeight = (element.Attribute("LineHeight") != null) ? XmlConvert.ToDouble(element.Attribute("LineHeight").Value) : Double.NaN,
                    Text = (element.Attribute("Text") != null) ? element.Attribute("Text").Value : null,
                    Underlined = (element.Attribute("Underlined") != null) ? element.Attribute("Underlined").Value == "Underline" : false,
                    TextWrapping = (element.Attribute("TextWrapping") != null) ? element.Attribute("TextWrapping").Value : "Wrap",
                    TextAlignment = (element.Attribute("TextAlignment") != null) ? element.Attribute("TextAlignment").Value : "Left",
                    TextTrimming = (element.Attribute("TextTrimming") != null) ? element.Attribute("TextTrimming").Value : "None",
                    VerticalAlignment = (element.Attribute("VerticalAlignment") != null) ? element.Attribute("VerticalAlignment").Value : "Top",
                    HorizontalAlignment = (element.Attribute("HorizontalAlignment") != null) ? element.Attribute("HorizontalAlignment").Value : "Left",
                };
            }

            font.Name = key;
            // FontFamily is required; FontSize defaults to 11 and must parse as an integer, and
            // Bold and Italic are true only for the exact values "Bold" and "Italic".
            font.FontName = element.Attribute("FontFamily").Value;
            font.Size = (element.Attribute("FontSize") != null) ? XmlConvert.ToInt32(element.Attribute("FontSize").Value) : 11;
            font.Bold = (element.Attribute("FontWeight") != null) ? element.Attribute("FontWeight").Value == "Bold" : false;
            font.Italic = (element.Attribute("FontStyle") != null) ? element.Attribute("FontStyle").Value == "Italic" : false;
            font.Stretch = (element.Attribute("FontStretch") != null) ? element.Attribute("FontStretch").Value : "Normal";

            return font;
        }
    }

}
