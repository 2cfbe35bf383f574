/*
 * Designer header that also raises a SomethingChanged event carrying a header.
 */
using System;

namespace Decisions.Silverlight.UI.Core
{
    public interface IDirtyDesignerHeader : IDesignerHeader
    {
        event Action<IDesignerHeader> SomethingChanged;
    }
}
