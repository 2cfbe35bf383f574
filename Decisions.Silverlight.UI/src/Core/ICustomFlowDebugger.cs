/*
 * Starts a custom flow debugger for the flow with the given id.
 */
namespace Decisions.Silverlight.UI.Core
{
    public interface ICustomFlowDebugger
    {
        void Start(string flowId);
    }
}
