namespace Decisions.Silverlight.UI.Workers
{

    #region BEGIN File Header

    /*************************** Comments ******************************
     * Interface/Protocol that defines the api when using a background worker
     *******************************************************************/

    #endregion
    public interface IBackgroundWorker
    {
        /// <summary>
        /// Messages use format arguments. ShowError reports a failure and ShowMessage reports
        /// progress.
        /// </summary>
        void ShowMessage(string message, params object[] args);
        void ShowError(string message, params object[] args);
    }
}
