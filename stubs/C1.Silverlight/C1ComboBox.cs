// Stand-in for ComponentOne's C1.Silverlight.C1ComboBox (a combo box): WPF's ComboBox, editable, with the C1 name
// of its SelectedItem property.
using System.Windows;
using System.Windows.Controls;

namespace C1.Silverlight
{
	public class C1ComboBox : ComboBox
	{
		public new static readonly DependencyProperty SelectedItemProperty = System.Windows.Controls.Primitives.Selector.SelectedItemProperty;

		public C1ComboBox()
		{
			IsEditable = true;
		}
	}
}
