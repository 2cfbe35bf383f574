using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.Theme
{
    /// <summary>A stored theme: its ThemeData as DataContract XML, by the theme's name.</summary>
    [ORMEntity("theme_definition")]
    public class ThemeDefinition : BaseORMEntity
    {
        [ORMPrimaryKeyField("theme_name")]
        public string ThemeName { get; set; }

        [ORMField("theme_data", typeof(TextFieldConverter))]
        public string ThemeDataXml { get; set; }
    }
}
