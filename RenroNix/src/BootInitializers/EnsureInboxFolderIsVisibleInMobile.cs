/*
 * Upgrade step, tied to version 5.0.0.50278 through OnlyRunIfUpgradingFrom, that runs after boot
 * and database setup. It saves a global user-defined favorite keyed by the INBOX_FOLDER_ID
 * reference and labelled "Inbox".
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services;
using TorveNor.ServiceLayer.Services.Folder;
using System;

namespace RenroNix.BootInitializers
{
    public class EnsureInboxFolderIsVisibleInMobile : IBootInitializable, IInializableOrder, IInitializeUpgrade
    {
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.TownHouse, InitializableHost.InstanceService, InitializableHost.WebApplication };
        public string Name => "Make Inbox folder visible in mobile.";
        public System.Version OnlyRunIfUpgradingFrom => new Version(5, 0, 0, 50278);
        public int Ordinal => 1001;
        public InitializablePhase Phase => InitializablePhase.PostBootAndDatabase;

        public void Initialize()
        {
            // The two nulls, the 0 and the trailing true are passed by position. What they control
            // is decided inside FavoritesManager.SaveAsGlobalFavorite.
            FavoritesManager.SaveAsGlobalFavorite(
                FavoriteReferenceType.UserDefined,
                "INBOX_FOLDER_ID",
                "Inbox",
                null,
                null,
                0,
                true
                );

        }
    }
}
