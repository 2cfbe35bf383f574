/*
 * Property-grid editor that lists the names of components on the current form and stores the
 * selected names as a string array. Until Loaded finds the form surface, the list stays disabled
 * and shows a placeholder, which ReadValue and OnListSelectionChanged both ignore. Initialize
 * reads showOnlyDataProviders from the editor data that FormRuleControlsChecklistEditorAttribute
 * provides, and that flag decides which components are listed.
 */
extern alias web;
using ISilverFormDataProducer = web::Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataProducer;
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Forms
{
	public partial class FormRuleControlsChecklistEditor : EditorBase
	{
		private bool showOnlyDataProviders;

		public FormRuleControlsChecklistEditor()
		{
			showOnlyDataProviders = true;
			InitializeComponent();
			list.IsEnabled = false;
			list.ItemsSource = new string[] { "loading..." };
			list.SelectionChanged += new SelectionChangedEventHandler(OnListSelectionChanged);
			base.Loaded += OnLoaded;
		}

		public override void Initialize(TorveNor.Design.Properties.IContextProvider provider, PropertyNodeInformation context)
		{
			base.Initialize(provider, context);
			object value = provider.GetEditorConfigurationValue(context.NodePath, "showOnlyDataProviders");
			// A missing or non-bool configuration value falls back to listing data producers only.
			showOnlyDataProviders = value is bool ? (bool)value : true;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribes so the list is built once, even if the control is loaded again.
			base.Loaded -= OnLoaded;
			ISilverFormSurface formSurface = this.GetProvidedStuff<ISilverFormSurface>();
			if (formSurface == null)
			{
				list.ItemsSource = new string[] { "form context not found" };
			}
			else
			{
				IEnumerable<ISilverFormComponent> components;
				if (showOnlyDataProviders)
				{
					components = formSurface.FilterChildren<ISilverFormDataProducer>().OfType<ISilverFormComponent>();
				}
				else
				{
					components = formSurface.FilterChildren<ISilverFormComponent>();
				}
				// With no matching components, the list stays disabled and shows a message, so the
				// stored value is never read or rewritten.
				if (Extenders.Count(components) == 0)
				{
					list.ItemsSource = new string[] { showOnlyDataProviders ? "no data producers found" : "no components found" };
				}
				else
				{
					list.ItemsSource = from c in components
									   select c.ComponentName;
					list.IsEnabled = true;
					ReadValue();
				}
			}
		}

		public override PropertyEditorLabelPlacement LabelPlacement
		{
			get
			{
				return PropertyEditorLabelPlacement.Left;
			}
		}

		public override void ReadValue()
		{
			if (!list.IsEnabled)
				return;
			string[] value = GetValue<string[]>();
			bool changed = false;
			try
			{
				// Detached so clearing and refilling the selection does not write partial values
				// back through SetValue.
				list.SelectionChanged -= new SelectionChangedEventHandler(OnListSelectionChanged);
				list.SelectedItems.Clear();
				IEnumerable<string> controlsOnForm = (list.ItemsSource as IEnumerable<string>) ?? new string[0];
				// Stored names no longer on the form are dropped. Example: stored {"Name","Age"}
				// with only "Name" on the form selects "Name", then rewrites the value to
				// {"Name"}.
				foreach (string item in (value ?? new string[0]))
				{
					if (controlsOnForm.Contains(item))
						list.SelectedItems.Add(item);
					else
						changed = true;
				}
				if (changed)
					SetValue();
			}
			finally
			{
				// Reattached in finally, so an exception while selecting cannot leave the list
				// unwired.
				list.SelectionChanged += new SelectionChangedEventHandler(OnListSelectionChanged);
			}
		}

		private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!list.IsEnabled)
				return;
			SetValue();
		}

		private void SetValue()
		{
			string[] selected = list.SelectedItems.OfType<string>().ToArray<string>();
			SetValue(selected);
		}
	}
}
