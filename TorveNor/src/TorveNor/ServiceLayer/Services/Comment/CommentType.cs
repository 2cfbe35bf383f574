namespace TorveNor.ServiceLayer.Services.Comment
{
    /// <summary>The kind of a folder's comment.</summary>
    public enum CommentType
    {
        NormalComment
    }
}
