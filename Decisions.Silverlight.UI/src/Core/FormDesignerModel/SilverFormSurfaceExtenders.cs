/*
 * A typed filter over a form surface's children, plus an event argument that carries a target
 * component.
 */
using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public static class SilverFormSurfaceExtenders
    {
        public static IEnumerable<T> FilterChildren<T>(this ISilverFormSurface surface)
        {
            if (surface == null) 
                yield break;
			// Filters with the surface's predicate overload; casting through object lets T stay
			// unconstrained. A null surface yields nothing.
			foreach (var x in surface.FilterChildren(x => x is T))
				yield return (T)(object)x;
        }
    }


    public class SilverFormContainerEventArgs : EventArgs
    {
        public ISilverFormComponent Target { get; private set; }

        public SilverFormContainerEventArgs(ISilverFormComponent target)
        {
            Target = target;
        }
    }
}
