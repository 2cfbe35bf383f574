using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>The folders an entity picker shows or opens; callers spell some two ways, which share one value.</summary>
    [Flags]
    public enum PickerFolders
    {
        None = 0,
        Standard = 1,
        Special = 2,
        Parallel = 4,
        Root = 8,
        CurrentFolder = 16,
        MyFavoritesFolder = 32,
        ReadOnlyFolders = 64,
        PARENT = 128,
        RECENT = 256,
        SHARED = 512,
        ROOT = Root,
        CURRENT = CurrentFolder,
        FAVORITES = MyFavoritesFolder,
        ALL = Standard | Special | Parallel | Root | CurrentFolder | MyFavoritesFolder | ReadOnlyFolders | PARENT | RECENT | SHARED
    }
}
