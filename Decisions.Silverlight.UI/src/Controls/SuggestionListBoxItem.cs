using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>The container of one suggestion in a SilverSuggestionBox's list.</summary>
    public class SuggestionListBoxItem : ListBoxItem
    {
    }

    /// <summary>The suggestion list: its items are SuggestionListBoxItems.</summary>
    public class SuggestionListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride() => new SuggestionListBoxItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is SuggestionListBoxItem;
    }
}
