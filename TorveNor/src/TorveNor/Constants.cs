namespace TorveNor
{
    /// <summary>Fixed ids the core and its callers share.</summary>
    public static class Constants
    {
        /// <summary>The folder that holds the root node folders (the folders shown at the top of the tree).</summary>
        public const string ROOT_NODE_FOLDER_ID = "ROOT NODE FOLDER";
    }
}
