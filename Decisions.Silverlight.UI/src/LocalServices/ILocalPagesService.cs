/*
 * Local page store keyed by element id, holding page bytes; loading takes a background worker.
 */
using Decisions.Silverlight.UI.Workers;

namespace Decisions.Silverlight.UI.LocalServices
{
    public interface ILocalPagesService
    {
        void StoreLocalPage(string elementId, byte[] buffer);
        byte[] LoadPage(string elementId, IBackgroundWorker worker);
        void RemoveLocalPage(string elementId);
    }
}
