/*
 * Node kinds for the merge editor: category or data variants.
 */
namespace ZalvoVia.Mvc.Host.Helpers
{
    public enum MergeEditorNodeType
    {
        Category,
        Data,
        DynamicData,
        CalculatedData
    }
}
