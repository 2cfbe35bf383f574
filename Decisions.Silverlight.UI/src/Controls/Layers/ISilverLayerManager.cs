/*
 * Layer manager: AddLayer puts a layer into a named group and returns a string, and layers are
 * removed or brought to front by string id.
 */
using System;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    public interface ISilverLayerManager
    {
        string AddLayer(string layerGroupId, SilverLayer layer);
        void RemoveLayer(string layerId);
        void BringLayerToFront(string layerId);
        bool IsTopLevel(SilverLayer layer);
        void LockPortal();
        event EventHandler ShouldShowInlinePageDesigner;
        void InvokeShouldShowInlinePageDesigner();
    }
}
