using TorveNor.Utilities.CodeGeneration.CodeBucket;

namespace TorveNor.ServiceLayer.Services.DataStore
{
    public static class DataStructureService
    {
        /// <summary>Compiles the code buckets (where the defined structures' types are) into <paramref name="assemblyFileName"/>, loaded when <paramref name="install"/>.</summary>
        public static void RebuildCodeBucket(string[] changedStructureIds, string assemblyFileName, bool install, bool loadFromBytes, bool rebuildAll)
        {
            CodeBucketHelper.BuildAndCompileAllCodeBuckets(assemblyFileName, install);
        }
    }
}
