/*
 * Boot step that asks the database failure error handler singleton to create its startup failure
 * error assignments. It runs in the pre-service phase with ordinal 10001, the highest ordinal
 * among the boot steps here, in the Windows service, IIS and console hosts.
 */
using TorveNor.Data.ORMapper.DatabaseDrivers;
using TorveNor.ServiceLayer;
using System;

namespace RenroNix.BootInitializers
{
    class CreateCheckTypeFauileErrorAssignments : IBootInitializable
    {
        public void Initialize()
        {
            DatabaseFailureErrorHandler.GetInstance().CreateDatabaseStartupFailureErrorAssignments();
        }

        #region IInializableOrder Members
        

        public int Ordinal
        {
            get { return 10001; }
        }

        public InitializableHost[] Environments
        {
            get { return new InitializableHost[] { InitializableHost.WindowsService, InitializableHost.IIS, InitializableHost.Console }; }
        }

        public InitializablePhase Phase
        {
            get { return InitializablePhase.PreService; }
        }

        public string Name
        {
            get { return "Create CheckType Fauile Error Assignments"; }
        }

        #endregion
    }
}
