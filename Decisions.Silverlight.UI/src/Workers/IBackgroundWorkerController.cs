/*
 * Starts work given as an action on an IBackgroundWorker, with a Completed event and a Crashed
 * event carrying BackgroundWorkerCrashedArgs.
 */
using System;

namespace Decisions.Silverlight.UI.Workers
{
    #region BEGIN File Header
/*************************** Comments ******************************
 * A protocol/interface for a Class that runs IBackgroundWork
 *******************************************************************/
#endregion

    public interface IBackgroundWorkerController
    {
        void Start(Action<IBackgroundWorker> worker);

        event EventHandler Completed;
        event EventHandler<BackgroundWorkerCrashedArgs> Crashed;
    }
}
