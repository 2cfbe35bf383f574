/*
 * Returns a map from each type to a view area name.
 */
using System;
using System.Collections.Generic;

namespace TorveNor.ComponentData.Overrides
{
    public interface IViewRegistration
    {
        Dictionary<Type, string> GetViewsAreaRegistration();
    }
}
