using System.ComponentModel;
using Decisions.Silverlight.UI.Adorners;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    /// <summary>
    /// Indicates that an object adorns another object.
    /// </summary>
    public interface ISilverFormAdornerComponent : ISilverFormComponent, INotifyPropertyChanged
    {
        /// <summary>
        /// Whether adorners are also shown when a child of this component is selected.
        /// </summary>
        bool WhenChildSelected { get; }
        void ShowAdorners(IAdornerLayer layer);
        void HideAdorners(IAdornerLayer layer);
    }
}
