/*
 * Maps the designer settings onto one row of designer_settings through the ORM, and Store writes
 * the current values back.
 */
using System.Runtime.Serialization;
using TorveNor.Data.ORMapper;

namespace TorveNor.Design
{
    /// <summary>The designers' settings (one row of table designer_settings); members come with the designer jobs that read them.</summary>
    [ORMEntity("designer_settings")]
    [DataContract]
    public class DesignerSettings : BaseORMEntity
    {
        /// <summary>
        /// Every instance starts with the same Id, so unless Id is changed they all name the one
        /// row.
        /// </summary>
        [ORMPrimaryKeyField("id")]
        [DataMember] public string Id { get; set; } = "DesignerSettings__INSTANCE";
        [ORMField("show_current_folder_in_pickers")]
        [DataMember] public bool ShowCurrentFolderInPickers { get; set; }
        [ORMField("show_parent_folder_in_pickers")]
        [DataMember] public bool ShowParentFolderInPickers { get; set; }
        [ORMField("studio_technology")]
        [DataMember] public StudioTechnologyType StudioTechnology { get; set; }
        [ORMField("export_unit_tests")]
        [DataMember] public bool ExportUnitTests { get; set; }

        public void Store()
        {
            new ORM<DesignerSettings>().Store(this);
        }
    }
}
