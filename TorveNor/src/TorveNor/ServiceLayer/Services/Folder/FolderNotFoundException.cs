/*
 * Thrown when a folder id names no stored folder; FolderID holds that id, set by whoever throws
 * it.
 */
using System;

namespace TorveNor.ServiceLayer.Services.Folder
{
    public class FolderNotFoundException : Exception
    {
        public FolderNotFoundException(string message) : base(message) { }

        public string FolderID { get; set; }
    }
}
