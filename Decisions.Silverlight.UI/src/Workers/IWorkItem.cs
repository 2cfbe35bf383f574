using System;
using System.ComponentModel;

namespace Decisions.Silverlight.UI.Workers
{
   #region BEGIN File Header
/*************************** Comments ******************************
 * A protocol/interface for an object to be used by a background worker
 *******************************************************************/
#endregion

    public interface IWorkItem
    {
        /// <summary>
        /// Work to run, then a completion callback that receives the result, error or cancel state.
        /// </summary>
        Action DoWork { get; }
        Action<RunWorkerCompletedEventArgs> OnCompleted { get; }
    }
}
