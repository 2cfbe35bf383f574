using System;
using System.IO;
using TorveNor.Data.ORMapper;

namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>An install script (&lt;order&gt;.cli) run by the server's initialization, stored once run with its file's last write time.</summary>
    [ORMEntity("install_script")]
    public class InstallScript : BaseORMEntity
    {
        public InstallScript() { }

        public InstallScript(FileInfo file)
        {
            Order = int.Parse(Path.GetFileNameWithoutExtension(file.Name));
            FileLastModifiedOn = file.LastWriteTime;
        }

        [ORMPrimaryKeyField]
        public string Id { get; set; }

        [ORMField]
        public int Order { get; set; }

        [ORMField]
        public DateTime FileLastModifiedOn { get; set; }

        public override void BeforeSave()
        {
            Id = Order.ToString();
        }
    }
}
