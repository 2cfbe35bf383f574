/*
 * On upgrades from 4.0.0.32600, and only on MS SQL, removes the hints settings rows from
 * entity_header_data. It disables the delete trigger on that table if the trigger exists, deletes
 * the HintsSettings id and its __INSTANCE id, then enables the trigger again. Every statement runs
 * outside a transaction with a CommandTimeout of 0.
 */
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using System;

namespace RenroNix.BootInitializers
{
    public class RemoveHintSettings : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            // Its statements are MS SQL's: they run only where the settings name MS SQL.
            if (Settings.GetSettings().DataBaseType != TorveNor.Data.ORMapper.DatabaseDrivers.DatabaseType.MSSQL) return;
            // If a delete throws, the later enable statement does not run, so the order of the
            // four commands matters.
            ORM<EntityHeaderData> store = new ORM<EntityHeaderData>();
            //For deleting system configs need to disable trigger for entity header data.
            store.RunCommandWithoutTransaction(new SqlStatementQuery(@"IF EXISTS (select * from sys.objects where type = 'TR' and name = 'entity_header_data_delete_trigger')
                                                                        begin
                                                                          exec sp_executesql N'DISABLE TRIGGER entity_header_data_delete_trigger ON entity_header_data'
	                                                                    end", false)
            { CommandTimeout = 0 });
            // Both the settings row and its __INSTANCE row must go; deleting a row that is absent
            // affects nothing.
            store.RunCommandWithoutTransaction(new SqlStatementQuery("DELETE entity_header_data WHERE id='TorveNor.Design.Hints.HintsSettings'", false) { CommandTimeout = 0 });
            store.RunCommandWithoutTransaction(new SqlStatementQuery("DELETE entity_header_data WHERE id='TorveNor.Design.Hints.HintsSettings__INSTANCE'", false) { CommandTimeout = 0 });
            store.RunCommandWithoutTransaction(new SqlStatementQuery(@"IF EXISTS (select * from sys.objects where type = 'TR' and name = 'entity_header_data_delete_trigger')
                                                                        begin
                                                                          exec sp_executesql N'ENABLE TRIGGER entity_header_data_delete_trigger ON entity_header_data'
	                                                                    end", false)
            { CommandTimeout = 0 });
        }

        public int Ordinal => 1001;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.InitialStart;
        public string Name => "Remove RemoveHintSettings.";

        public Version OnlyRunIfUpgradingFrom => new Version("4.0.0.32600");
    }
}
