namespace TorveNor.Design.Properties.Attributes
{
    /// <summary>Which files a file picker accepts.</summary>
    public enum FileType
    {
        Any,
        File,
        SingleFile,
        Image,
        JPEG,
        User
    }
}
