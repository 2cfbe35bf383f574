/*
 * Image kinds for folder timeline entries, by status or content.
 */
namespace ZalvoVia.Mvc.Host.Models.Folder
{
    public enum FolderTimelineImageType
    {
        Current,
        Late,
        Pending,
        Completed,
        Info,
        Comment,
        Document,
        StateChange
    }
}
