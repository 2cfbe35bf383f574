// Stand-in for ComponentOne's C1.Silverlight.Toolbar.C1DropDown and C1ToolbarDropDown: a button that opens its
// Content in a popup below it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace C1.Silverlight.Toolbar
{
	public class C1DropDown : ContentControl
	{
		readonly Popup popup = new Popup { Placement = PlacementMode.Bottom, StaysOpen = false };
		readonly ContentPresenter presenter = new ContentPresenter();

		public C1DropDown()
		{
			popup.PlacementTarget = this;
			popup.Child = new Border { Child = presenter, Background = System.Windows.Media.Brushes.White, BorderBrush = System.Windows.Media.Brushes.Gray, BorderThickness = new Thickness(1) };
			popup.Closed += (s, e) => IsDropDownOpen = false;
			MouseLeftButtonUp += (s, e) => IsDropDownOpen = !IsDropDownOpen;
		}

		public static readonly DependencyProperty IsDropDownOpenProperty =
			DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(C1DropDown), new PropertyMetadata(false, (d, e) =>
			{
				var dropDown = (C1DropDown)d;
				if ((bool)e.NewValue) dropDown.presenter.Content = dropDown.Content;
				dropDown.popup.IsOpen = (bool)e.NewValue;
			}));

		public bool IsDropDownOpen
		{
			get { return (bool)GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value); }
		}
	}

	public class C1ToolbarDropDown : C1DropDown
	{
	}
}
