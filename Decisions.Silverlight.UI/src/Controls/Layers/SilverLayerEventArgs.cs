using System;

namespace Decisions.Silverlight.UI.Controls.Layers
{
    /// <summary>The layer an event is about.</summary>
    public class SilverLayerEventArgs : EventArgs
    {
        public SilverLayerEventArgs(SilverLayer layer)
        {
            Layer = layer;
        }

        public SilverLayer Layer { get; private set; }
    }

    /// <summary>A layer event whose handler may stop what is about to happen.</summary>
    public class SilverLayerCancelableEventArgs : SilverLayerEventArgs
    {
        public SilverLayerCancelableEventArgs(SilverLayer layer)
            : base(layer)
        {
        }

        public bool Cancel { get; set; }
    }

    /// <summary>An exception raised inside a layer.</summary>
    public class SilverLayerExceptionEventArgs : SilverLayerEventArgs
    {
        public SilverLayerExceptionEventArgs(SilverLayer layer, Exception exception)
            : base(layer)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
