using System;

namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Edits a file with a picker of files of <see cref="FileType"/>.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class FilePickerEditorAttribute : Attribute
    {
        public FilePickerEditorAttribute() : this(FileType.Any) { }

        public FilePickerEditorAttribute(FileType fileType)
        {
            FileType = fileType;
        }

        public FileType FileType { get; private set; }
    }
}
