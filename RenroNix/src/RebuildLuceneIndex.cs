/*
 * Upgrade-phase step that rebuilds the Lucene full-text search index through
 * LuceneFullTextListenerJob. Through IInitializeUpgrade it also names a version in
 * OnlyRunIfUpgradingFrom.
 */
using System;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ScheduledJob.Jobs;

namespace RenroNix
{
    public class RebuildLuceneIndex : IBootInitializable, IInitializeUpgrade
    {
        public void Initialize()
        {
            // Static call on the scheduled-job class. This step creates no job instance.
            LuceneFullTextListenerJob.RebuildLuceneSearchIndex();
        }

        public int Ordinal
        {
            get { return 1000; }
        }

        public InitializableHost[] Environments
        {
            get
            {
                return new InitializableHost[]
                {
                    InitializableHost.ServiceHost,
                    InitializableHost.Instance,
                    InitializableHost.Designer
                };
            }
        }

        public InitializablePhase Phase
        {
            // UPGRADEBOOT instead of the BOOT phase most steps in this set use.
            get { return InitializablePhase.UPGRADEBOOT; }
        }

        public string Name
        {
            get { return "Rebuild Lucene Index"; }
        }

        public Version OnlyRunIfUpgradingFrom
        {
            // A new Version is parsed from the literal on every read of the property.
            get { return new Version("2.6.0.12692"); }
        }
    }
}
