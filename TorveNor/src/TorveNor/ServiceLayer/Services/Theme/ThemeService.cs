using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>
    /// The themes, kept through the ORM (table theme_definition). The "Default" theme is stored the first time
    /// themes are read. Generated stylesheets go to the web portal's ThemeData folder (settings: WebHostLocation).
    /// </summary>
    [AutoRegisterService("ThemeService", typeof(IThemeService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class ThemeService : IThemeService
    {
        public const string DEFAULT_THEME_NAME = "Default";

        public static readonly ThemeService Instance = new ThemeService();

        private readonly ORM<ThemeDefinition> orm = new ORM<ThemeDefinition>();
        private readonly DataContractSerializer serializer = new DataContractSerializer(typeof(ThemeData));

        /// <summary>The default theme: the portal's colors and the brushes of its page, header and buttons.</summary>
        private static ThemeData CreateDefaultTheme()
        {
            return new ThemeData()
            {
                Name = DEFAULT_THEME_NAME,
                Colors = new[] {
                    new ThemeColor() { Name = "Background", Color = "#FFFFFFFF" },
                    new ThemeColor() { Name = "Foreground", Color = "#FF333333" },
                    new ThemeColor() { Name = "Accent", Color = "#FF2B79C2" },
                    new ThemeColor() { Name = "AccentLight", Color = "#FFDCEBF8" } },
                Brushes = new[] {
                    new ThemeBrush() { Category = "Portal", Control = "Page", Property = "Background", Color = "Background" },
                    new ThemeBrush() { Category = "Portal", Control = "Page", Property = "Foreground", Color = "Foreground" },
                    new ThemeBrush() { Category = "Portal", Control = "Header", Property = "Background", Gradient = "HeaderGradient" },
                    new ThemeBrush() { Category = "Portal", Control = "Button", Property = "Background", Color = "Accent" } },
                Gradients = new[] {
                    new ThemeGradient() { Name = "HeaderGradient", GradientType = ThemeGradientType.LinearGradient, StartPoint = "0.5,0", EndPoint = "0.5,1",
                        Gradients = new[] { new ThemeGradientBreak() { Offset = 0, Color = "{StaticResource Accent}" }, new ThemeGradientBreak() { Offset = 1, Color = "{StaticResource AccentLight}" } } } },
                Fonts = new[] { new ThemeFont() { Name = "Default", FontName = "Segoe UI, Arial, sans-serif", Size = 12, Stretch = "Normal" } }
            };
        }

        public void SaveTheme(ThemeData theme)
        {
            StringWriter text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text))
                serializer.WriteObject(writer, theme);
            orm.Store(new ThemeDefinition() { ThemeName = theme.Name, ThemeDataXml = text.ToString() });
        }

        private ThemeDefinition[] GetStoredThemes()
        {
            ThemeDefinition[] themes = orm.Fetch(false, true);
            if (!themes.Any(t => t.ThemeName == DEFAULT_THEME_NAME))
            {
                SaveTheme(CreateDefaultTheme());
                themes = orm.Fetch(false, true);
            }
            return themes;
        }

        public string[] GetThemeNames(AbstractUserContext userContext)
        {
            return GetStoredThemes().Select(t => t.ThemeName).OrderBy(n => n).ToArray();
        }

        /// <summary>The theme of that name; null when there is none.</summary>
        public ThemeData GetThemeDataByName(AbstractUserContext userContext, string themeName)
        {
            ThemeDefinition stored = GetStoredThemes().FirstOrDefault(t => string.Equals(t.ThemeName, themeName, StringComparison.OrdinalIgnoreCase));
            if (stored == null) return null;
            using (XmlReader reader = XmlReader.Create(new StringReader(stored.ThemeDataXml)))
                return (ThemeData)serializer.ReadObject(reader);
        }

        private static string GetCssPath(string themeName)
        {
            string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Settings.GetSettings().WebHostLocation ?? "", "ThemeData");
            string path = Path.GetFullPath(Path.Combine(directory, themeName + ".css"));
            if (!path.StartsWith(Path.GetFullPath(directory))) throw new ArgumentException("invalid theme name " + themeName);
            return path;
        }

        /// <summary>The stylesheet generated for the theme, with its first and last colors; null until one is generated.</summary>
        public ThemeCss GetThemeCss(string themeName)
        {
            string path = GetCssPath(themeName);
            if (!File.Exists(path)) return null;
            ThemeCss css = GetMobileTheme(themeName);
            css.Css = File.ReadAllText(path);
            return css;
        }

        /// <summary>A theme's image (its documents are kept in table theme_document).</summary>
        public byte[] GetDocumentData(string documentId)
        {
            ThemeDocument document = new ORM<ThemeDocument>().Fetch(documentId);
            return document == null ? null : document.Data;
        }

        /// <summary>Writes the stylesheet rendered for a theme as ThemeData/{themeName}.css of the web portal.</summary>
        public void GenerateCssFromTheme(string themeName, string css)
        {
            string path = GetCssPath(themeName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, css);
        }

        /// <summary>The mobile login screen's stylesheet: the page in the theme's background gradient.</summary>
        public ThemeCss GetMobileTheme(string themeName)
        {
            ThemeData theme = GetThemeDataByName(null, themeName) ?? GetThemeDataByName(null, DEFAULT_THEME_NAME);
            ThemeColor[] colors = theme.Colors;
            string start = colors.Length > 0 ? colors[0].Color : "#FFFFFFFF";
            string stop = colors.Length > 1 ? colors[colors.Length - 1].Color : start;
            string css = string.Format(".ui-page {{ background: linear-gradient({0}, {1}); }}", ToCss(start), ToCss(stop));
            return new ThemeCss() { Css = css, StartColor = start, StopColor = stop };
        }

        /// <summary>"#AARRGGBB" as CSS "#RRGGBB"; other forms unchanged.</summary>
        private static string ToCss(string color)
        {
            return color != null && color.Length == 9 && color[0] == '#' ? "#" + color.Substring(3) : color;
        }

        /// <summary>A theme is stored under its name, which is its id; null when there is none of that name.</summary>
        public string GetThemeIdByName(AbstractUserContext userContext, string themeName)
        {
            Accounts.AccountService.Instance.CheckUserContext(userContext);
            ThemeDefinition theme = GetStoredThemes().FirstOrDefault(t => t.ThemeName == themeName);
            return theme == null ? null : theme.ThemeName;
        }

        /// <summary>The user's own theme becomes the one given.</summary>
        public void SetDefaultTheme(AbstractUserContext userContext, string themeId)
        {
            Accounts.Account account = Accounts.AccountService.Instance.GetCurrentAccount(userContext);
            account.Theme = themeId;
            new ORM<Accounts.Account>().Store(account);
        }
    }
}
