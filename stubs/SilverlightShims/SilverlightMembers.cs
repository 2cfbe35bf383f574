// Stand-in: the Silverlight-only members WPF lacks, as C# 14 extension members over the WPF types
// (Application.RootVisual, FocusManager.GetFocusedElement(), DesignerProperties.IsInDesignTool,
// Key.Ctrl/Shift, the DataGrid row-group members, Binding.Path/ConverterParameter on BindingBase,
// BitmapImage.SetSource and ImageFailed).
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows
{
	public static class SilverlightApplicationMembers
	{
		extension(Application application)
		{
			/// <summary>The plugin's root element: here the main window's content.</summary>
			public UIElement RootVisual => (application.MainWindow?.Content as UIElement) ?? application.MainWindow;
		}
	}
}

namespace System.Windows.Input
{
	public static class SilverlightInputMembers
	{
		extension(FocusManager)
		{
			public static object GetFocusedElement() => Keyboard.FocusedElement;
		}

		extension(Key)
		{
			// A right Ctrl or Shift press comes as Key.RightCtrl or Key.RightShift and never
			// equals these values, unlike Silverlight, where either key of a pair is Key.Ctrl or
			// Key.Shift.
			public static Key Ctrl => Key.LeftCtrl;
			public static Key Shift => Key.LeftShift;
		}
	}
}

namespace System.ComponentModel
{
	public static class SilverlightDesignerMembers
	{
		extension(DesignerProperties)
		{
			public static bool IsInDesignTool => DesignerProperties.GetIsInDesignMode(new System.Windows.DependencyObject());
		}
	}
}

namespace System.Windows.Data
{
	public static class SilverlightBindingMembers
	{
		extension(BindingBase binding)
		{
			public PropertyPath Path => (binding as Binding)?.Path;
			public object ConverterParameter => (binding as Binding)?.ConverterParameter;
		}
	}
}

namespace System.Windows.Controls
{
	public static class SilverlightDataGridMembers
	{
		static readonly ConditionalWeakTable<DataGrid, ObservableCollection<Style>> groupHeaderStyles = new ConditionalWeakTable<DataGrid, ObservableCollection<Style>>();
		extension(DataGrid grid)
		{
			/// <summary>Styles of the group headers: the first one becomes the container style of the grid's group style.</summary>
			public ObservableCollection<Style> RowGroupHeaderStyles => groupHeaderStyles.GetValue(grid, g =>
			{
				var styles = new ObservableCollection<Style>();
				styles.CollectionChanged += (s, e) =>
				{
					g.GroupStyle.Clear();
					// Group headers at every level get this first style, unlike Silverlight's
					// DataGrid, which gives each group level the style at its own index.
					if (styles.Count > 0)
						g.GroupStyle.Add(new GroupStyle { ContainerStyle = styles[0] });
				};
				return styles;
			});

			public void CollapseRowGroup(CollectionViewGroup group, bool collapseAllSubgroups) => SetGroupExpanded(grid, group, false, collapseAllSubgroups);

			public void ExpandRowGroup(CollectionViewGroup group, bool expandAllSubgroups) => SetGroupExpanded(grid, group, true, expandAllSubgroups);
		}

		extension(DataGridColumn)
		{
			/// <summary>The column of the cell or column header that holds the element.</summary>
			public static DataGridColumn GetColumnContainingElement(FrameworkElement element)
			{
				for (DependencyObject d = element; d != null; d = VisualTreeHelper.GetParent(d))
				{
					if (d is DataGridCell cell) return cell.Column;
					if (d is System.Windows.Controls.Primitives.DataGridColumnHeader header) return header.Column;
				}
				return null;
			}
		}

		static void SetGroupExpanded(DataGrid grid, CollectionViewGroup group, bool expanded, bool subgroups)
		{
			foreach (var item in Descendants(grid).OfType<GroupItem>().Where(g => g.DataContext == group || (subgroups && IsSubgroup(group, g.DataContext))))
				foreach (var expander in Descendants(item).OfType<Expander>().Take(1))
					expander.IsExpanded = expanded;
		}

		static bool IsSubgroup(CollectionViewGroup group, object candidate)
		{
			foreach (var sub in group.Items.OfType<CollectionViewGroup>())
				if (sub == candidate || IsSubgroup(sub, candidate)) return true;
			return false;
		}

		static System.Collections.Generic.IEnumerable<DependencyObject> Descendants(DependencyObject parent)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				yield return child;
				foreach (var d in Descendants(child)) yield return d;
			}
		}
	}

	public static class SilverlightHeaderMembers
	{
		extension(FrameworkElement element)
		{
			public DataGridColumn GetColumnContainingElement() => DataGridColumn.GetColumnContainingElement(element);
		}
	}

}

namespace System.Windows.Media.Imaging
{
	public static class SilverlightImagingMembers
	{
		static readonly ConditionalWeakTable<BitmapImage, ImageFailedHandlers> imageFailed = new ConditionalWeakTable<BitmapImage, ImageFailedHandlers>();

		extension(BitmapImage image)
		{
			public void SetSource(Stream stream)
			{
				// WPF lets a BitmapImage be initialized only once, so this throws for an image
				// already initialized, unlike Silverlight's SetSource, which can replace an
				// image's source.
				image.BeginInit();
				image.CacheOption = BitmapCacheOption.OnLoad;
				image.StreamSource = stream;
				image.EndInit();
			}

			public ImageFailedHandlers ImageFailed
			{
				get => imageFailed.GetValue(image, i => new ImageFailedHandlers(i));
				set { imageFailed.Remove(image); imageFailed.Add(image, value); }
			}
		}
	}

	/// <summary>Silverlight's BitmapImage.ImageFailed: raised when the image fails to download or decode.</summary>
	public sealed class ImageFailedHandlers
	{
		EventHandler<ExceptionRoutedEventArgs> handlers;

		internal ImageFailedHandlers(BitmapImage image)
		{
			image.DownloadFailed += (s, e) => Raise(s, e.ErrorException);
			image.DecodeFailed += (s, e) => Raise(s, e.ErrorException);
		}

		void Raise(object sender, Exception error)
		{
			var args = (ExceptionRoutedEventArgs)Activator.CreateInstance(typeof(ExceptionRoutedEventArgs),
				Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic, null, new object[] { null, sender, error }, null);
			handlers?.Invoke(sender, args);
		}

		public static ImageFailedHandlers operator +(ImageFailedHandlers list, EventHandler<ExceptionRoutedEventArgs> handler)
		{
			list.handlers += handler;
			return list;
		}

		public static ImageFailedHandlers operator -(ImageFailedHandlers list, EventHandler<ExceptionRoutedEventArgs> handler)
		{
			list.handlers -= handler;
			return list;
		}
	}
}
