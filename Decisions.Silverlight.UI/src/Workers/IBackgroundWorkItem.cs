/*
 * Unit of work run with a background worker for showing messages.
 */
namespace Decisions.Silverlight.UI.Workers
{
    public interface IBackgroundWorkItem
    {
        void Run(IBackgroundWorker worker);
    }
}
