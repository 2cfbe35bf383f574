/*
 * Returns merge data strings for a path and reports asynchronous loading.
 */
namespace Decisions.Silverlight.UI.Controls.RichText
{
    public interface IMergeDataLoader
    {
        bool IsLoadingAsync { get; }
        string[] LoadData(string path);
    }
}
