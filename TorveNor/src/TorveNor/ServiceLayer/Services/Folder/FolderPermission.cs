/*
 * Permission flags on a folder; FolderService only ever grants READ or NONE.
 */
using System;

namespace TorveNor.ServiceLayer.Services.Folder
{
    [Flags]
    public enum FolderPermission
    {
        NONE = 0,
        READ = 1
    }
}
