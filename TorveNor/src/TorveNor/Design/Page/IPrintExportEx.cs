using TorveNor.ServiceLayer.Services.ContextData;

namespace TorveNor.Design.Page
{
    /// <summary>A print-exported part that also names itself and hands runtime data to the export.</summary>
    public interface IPrintExportEx
    {
        string ComponentId { get; }
        DataPair[] RuntimeData { get; }
    }
}
