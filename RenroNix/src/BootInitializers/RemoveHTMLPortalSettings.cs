/*
 * On upgrades from 3.5.0.30309, and only on MS SQL, deletes the HTMLPortalSettings configuration
 * rows from entity_header_data. It disables the entity_header_data delete trigger if it exists,
 * deletes the settings id and its __INSTANCE id, and then re-enables the trigger. Each of the four
 * statements runs on its own without a transaction and with a CommandTimeout of 0.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using System;

namespace RenroNix.BootInitializers
{
    public class RemoveHTMLPortalSettings : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            // Its statements are MS SQL's: they run only where the settings name MS SQL.
            if (Settings.GetSettings().DataBaseType != TorveNor.Data.ORMapper.DatabaseDrivers.DatabaseType.MSSQL) return;
            // The deletes must sit between the disable and enable statements. If either delete
            // throws, the enable statement is never reached.
            ORM<EntityHeaderData> store = new ORM<EntityHeaderData>();
            //For deleting system configs need to disable trigger for entity header data.
            store.RunCommandWithoutTransaction(new SqlStatementQuery(@"IF EXISTS (select * from sys.objects where type = 'TR' and name = 'entity_header_data_delete_trigger')
                                                                        begin
                                                                          exec sp_executesql N'DISABLE TRIGGER entity_header_data_delete_trigger ON entity_header_data'
	                                                                    end", false)
            { CommandTimeout = 0 });
            // A missing row makes the delete remove nothing, so the step can run again without
            // error.
            store.RunCommandWithoutTransaction(new SqlStatementQuery("DELETE entity_header_data WHERE id='TorveNor.ServiceLayer.Services.Portal.HTMLPortalSettings'", false) { CommandTimeout = 0 });
            store.RunCommandWithoutTransaction(new SqlStatementQuery("DELETE entity_header_data WHERE id='TorveNor.ServiceLayer.Services.Portal.HTMLPortalSettings__INSTANCE'", false) { CommandTimeout = 0 });
            store.RunCommandWithoutTransaction(new SqlStatementQuery(@"IF EXISTS (select * from sys.objects where type = 'TR' and name = 'entity_header_data_delete_trigger')
                                                                        begin
                                                                          exec sp_executesql N'ENABLE TRIGGER entity_header_data_delete_trigger ON entity_header_data'
	                                                                    end", false)
            { CommandTimeout = 0 });
        }

        /// <summary>
        /// Ordinal 1000 is one below RemoveHintSettings, which repeats this same disable, delete,
        /// enable sequence.
        /// </summary>
        public int Ordinal => 1000;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.InitialStart;
        public string Name => "Remove HTMLPortalSettings.";

        /// <summary>
        /// System.Version parses this as major 3, minor 5, build 0, revision 30309.
        /// </summary>
        public Version OnlyRunIfUpgradingFrom => new Version("3.5.0.30309");
    }
}
