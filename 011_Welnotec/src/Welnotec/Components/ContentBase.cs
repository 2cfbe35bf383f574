/*
 * Generic abstract form component that adds no members to SilverFormComponentBase.
 */
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components
{
    public abstract class ContentBase<T> : SilverFormComponentBase
    {
        
    }
}
