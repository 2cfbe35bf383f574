/*
 * On upgrades from 3.0.0.20070, removes the scheduled job with ID
 * RebuildingLuceneFullTextData_Job. It looks the job up through the scheduled job service under a
 * system user context and deletes the returned record through the ORM. When no job with that ID
 * exists, nothing is changed.
 */
using System;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ScheduledJob;
using TorveNor.ServiceLayer.Utilities;

namespace RenroNix.BootInitializers
{
    public class RemoveLuceneFullTextJob : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            JobSchedule job = ScheduledJobService.Instance.GetByID(new SystemUserContext(), "RebuildingLuceneFullTextData_Job");
            if (job != null)
            {
                new ORM<JobSchedule>().Delete(job);
            }
        }

        public int Ordinal => 1350;
        public InitializableHost[] Environments => new[] { InitializableHost.Server, InitializableHost.User, InitializableHost.BootInitializerInstanceHost };
        public InitializablePhase Phase => InitializablePhase.InitialStart;
        public string Name => "Remove Lucene Full Text Job";

        public Version OnlyRunIfUpgradingFrom => new Version("3.0.0.20070");
    }
}
