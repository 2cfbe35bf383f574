/*
 * Designer header with save hooks: a boolean BeforeSave check and Save.
 */
namespace Decisions.Silverlight.UI.Core
{
    public interface ISaveAwareDesignerHeader : IDesignerHeader
    {
        bool BeforeSave();
        void Save();
    }
}
