using System;
using TorveNor.Data.ORMapper;
using TorveNor.Design.DataStructure;
using TorveNor.Utilities;
using TorveNor.ServiceLayer.Services.Folder;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// The folders the server and the portal name by fixed ids, under the "System" root.
    /// </summary>
    public static class SystemFolders
    {
        private static readonly Folder[] folders =
        {
            new Folder("SYSTEM FOLDER", "System", null),
            new Folder("ACCOUNTS FOLDER", "Accounts", "SYSTEM FOLDER"),
            new Folder("GROUPS FOLDER", "Groups", "SYSTEM FOLDER"),
            new Folder("INTEGRATIONS FOLDER", "Integrations", "SYSTEM FOLDER"),
            new Folder("COMPONENTS FOLDER", "Components", "SYSTEM FOLDER"),
            new Folder("APP STORE FOLDER", "App Store", "SYSTEM FOLDER"),
            new Folder("DESIGNERS FOLDER", "Designers", "SYSTEM FOLDER"),
            new Folder("DATA STRUCTURES FOLDER", "Data Structures", "DESIGNERS FOLDER"),
            new Folder("JSON DATA STRUCTURES FOLDER", "Json Data Structures", "DATA STRUCTURES FOLDER"),
            new Folder("MODULES FOLDER", "Modules", "SYSTEM FOLDER"),
        };

        /// <summary>Stores each system folder that is missing and puts a moved one back under its parent.</summary>
        private static readonly Type[] commonNativeTypes =
        {
            typeof(string), typeof(int), typeof(long), typeof(short), typeof(byte), typeof(bool), typeof(decimal), typeof(double),
            typeof(float), typeof(char), typeof(DateTime), typeof(TimeSpan), typeof(Guid), typeof(byte[])
        };

        /// <summary>Registers the common .NET types (string, numbers, dates...) as native data types.</summary>
        public static void CreateCommonNativesTypes()
        {
            foreach (Type type in commonNativeTypes)
                TypeUtilities.RegisterNativeType(type.FullName, false);
        }

        /// <summary>Registers those of the common types that are not registered yet.</summary>
        public static void UpdateCommonNativesTypes()
        {
            ORM<NativeDataType> orm = new ORM<NativeDataType>();
            foreach (Type type in commonNativeTypes)
                if (!orm.Exists(type.FullName, false, true)) TypeUtilities.RegisterNativeType(type.FullName, false);
        }

        /// <summary>Saves every folder again from the roots down, so each full path follows its parent's.</summary>
        public static void UpdateFoldersPath()
        {
            UpdateFoldersPath(null);
        }

        private static void UpdateFoldersPath(string parentFolderId)
        {
            foreach (Folder folder in FolderService.Instance.GetSubFolders(new SystemUserContext(), parentFolderId))
            {
                FolderService.Instance.Save(new SystemUserContext(), folder);
                UpdateFoldersPath(folder.FolderID);
            }
        }

        public static void CheckAndInitialize()
        {
            ORM<Folder> orm = new ORM<Folder>();
            foreach (Folder folder in folders)
            {
                Folder stored = orm.Fetch(folder.FolderID);
                if (stored == null) FolderService.Instance.EnsureFolder(folder.FolderID, folder.EntityName, folder.EntityFolderID);
                else if (stored.EntityFolderID != folder.EntityFolderID)
                {
                    stored.EntityFolderID = folder.EntityFolderID;
                    orm.Store(stored);
                }
            }
        }
    }
}
