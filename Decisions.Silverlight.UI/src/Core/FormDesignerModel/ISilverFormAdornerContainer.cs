/*
 * Form container that shows and hides adorners on an adorner layer on behalf of a given child
 * component, and also exposes a FirstLevelOnly flag.
 */
using System.ComponentModel;
using Decisions.Silverlight.UI.Adorners;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    /// <summary>
    /// Interface for an ISilverFormContainer that supports an adorner.
    /// </summary>
    public interface ISilverFormAdornerContainer : ISilverFormContainer, ISilverFormComponent, INotifyPropertyChanged
    {
        bool FirstLevelOnly { get; }
        void ShowAdorners(IAdornerLayer layer, ISilverFormComponent child);
        void HideAdorners(IAdornerLayer layer, ISilverFormComponent child);
    }
}
