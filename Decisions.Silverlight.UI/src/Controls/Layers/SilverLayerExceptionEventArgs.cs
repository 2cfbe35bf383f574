#region BEGIN File Header
/*************************** Comments ******************************
 * Provides the event for exceptions that happen within a Silver.
 *******************************************************************/
#endregion

using Decisions.Silverlight.UI.Controls.Layers;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>
    /// Handler for exceptions raised inside a layer; the details travel in
    /// SilverLayerExceptionEventArgs.
    /// </summary>
    public delegate void SilverLayerExceptionEventHandler(object sender, SilverLayerExceptionEventArgs args);
}
