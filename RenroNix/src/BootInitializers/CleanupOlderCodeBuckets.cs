/*
 * Upgrade boot step, tied to version 3.0.0.18224 through OnlyRunIfUpgradingFrom, that first cleans
 * up the code bucket directories. It then moves the code buckets assembly files out of the way:
 * the '.next' file becomes '.upgrade.next', and the plain assembly file becomes '.upgrade'. Its
 * ordinal of 1490 sits just below the 1500 of the JSON folder cleanup.
 */
using TorveNor;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.CodeGeneration.CodeBucket;
using System;
using System.IO;

namespace RenroNix.BootInitializers
{
    public class CleanupOlderCodeBuckets : IBootInitializable, IInializableOrder, IInitializeUpgrade
    {
        public void Initialize()
        {
            CodeBucketHelper.CleanUpCodeBucketsDirectories();

            // If no '.next' file exists, this move is skipped; the two moves are independent of
            // each other.
            string nextFilePath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory,
                $"{CodeBucketHelper.CODE_BUCKETS_ASSEMBLY_FILE_NAME}.next");
            if(File.Exists(nextFilePath))
            {
                string upgradeFilePath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory,
                    $"{CodeBucketHelper.CODE_BUCKETS_ASSEMBLY_FILE_NAME}.upgrade.next");

                // Copy with overwrite followed by delete acts as a move that replaces any
                // '.upgrade.next' left from an earlier run. If the delete throws, both files
                // remain.
                File.Copy(nextFilePath, upgradeFilePath, true);
                File.Delete(nextFilePath);
            }

            string unpackedFilePath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory,
                CodeBucketHelper.CODE_BUCKETS_ASSEMBLY_FILE_NAME);

            if(File.Exists(unpackedFilePath))
            {
                string upgradeFilePath = Path.Combine(Settings.InstanceSettings.CodeBucketsAssembliesDirectory,
                    $"{CodeBucketHelper.CODE_BUCKETS_ASSEMBLY_FILE_NAME}.upgrade");

                // The same copy-then-delete move, here replacing any earlier '.upgrade' file.
                File.Copy(unpackedFilePath, upgradeFilePath, true);
                File.Delete(unpackedFilePath);
            }
        }

        public int Ordinal => 1490;
        public InitializableHost[] Environments => new InitializableHost[] { InitializableHost.TownHouse, InitializableHost.InstanceService, InitializableHost.WebApplication };
        public InitializablePhase Phase => InitializablePhase.Boot;
        public string Name => "Clean Up Older Code Buckets";
        public Version OnlyRunIfUpgradingFrom => new Version(3, 0, 0, 18224);
    }
}
