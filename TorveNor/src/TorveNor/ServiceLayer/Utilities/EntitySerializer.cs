using System;
using System.IO;
using System.Linq;
using TorveNor.Data.ORMapper;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.DataGraph;
using TorveNor.Utilities.ImportExport;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Writes entities to export files (.decobj) and reads them back, through the <see cref="ObjectGraphSerializer"/>.
    /// </summary>
    public static class EntitySerializer
    {
        public const string EXTENSION = ".decobj";

        public static byte[] Serialize(EntityExportDescription description, IORMEntity[] entities)
        {
            return ObjectGraphSerializer.Serialize(new EntityExportFile() { Description = description, Entities = entities });
        }

        public static EntityExportFile Deserialize(byte[] data)
        {
            return (EntityExportFile)ObjectGraphSerializer.Deserialize(data, ReferenceUpdatePolicy.NeverUpdate);
        }

        public static EntityExportDescription GetDescription(string path)
        {
            return Deserialize(File.ReadAllBytes(path)).Description ?? new EntityExportDescription();
        }

        /// <summary>Writes the entity alone into <paramref name="directory"/>, named by its key; null when the file is there and <paramref name="overwrite"/> is false.</summary>
        public static FileInfo ExportOneEntity(IORMEntity entity, string directory, string moduleName, bool overwrite, bool structureImport)
        {
            string key = Convert.ToString(ORMPrimaryKeyFieldAttribute.GetKeyOnObject(entity, false));
            string name = new string((entity.GetType().Name + "." + key).Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
            FileInfo file = new FileInfo(Path.Combine(directory, name + EXTENSION));
            if (file.Exists && !overwrite) return null;
            File.WriteAllBytes(file.FullName, Serialize(new EntityExportDescription() { ModuleName = moduleName, StructureImport = structureImport }, new[] { entity }));
            file.Refresh();
            return file;
        }

        /// <summary>Where objects sent to this instance wait to be imported at its next start.</summary>
        public static DirectoryInfo GetLocalTempImportDirectory()
        {
            DirectoryInfo directory = new DirectoryInfo(Path.Combine(Settings.InstanceSettings.BaseDirectory, "TempImport"));
            if (!directory.Exists) directory.Create();
            return directory;
        }
    }
}
