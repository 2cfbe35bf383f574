/*
 * Represents an HTML anchor inside the rich text editor. SetElement reads an "a" XElement into the
 * label, target and href properties, and GetElement writes them back. GetRuntimeView and
 * GetDesignTimeView build a C1Hyperlink inline from the same values. The property setters also
 * update the hosted link control. Once SetDesignContainer supplies the editor inline, the context
 * menu can delete that inline or open a property grid over the three properties.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;
using C1.Silverlight.RichTextBox.Documents;
using Decisions.Silverlight.UI.Controls.Layers;
using Decisions.Silverlight.UI.Controls.RichText.MergeEditor;
using Decisions.Silverlight.UI.Providers;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;


namespace Decisions.Silverlight.UI.Controls.RichText.Internal
{	
	/// <summary>
	/// Decisions Silverlight RichTextBox, Link Element.
	/// </summary>
	[DataMemberAccessorIgnoreParent]
	public partial class LinkElement : ContentControl, IRichUIElement
	{
		string label;
		string targetName;
		string navigateUri;
		/// <summary>
		/// Inline that holds this element in the editor; it stays null until SetDesignContainer is
		/// called, and while it is null Delete is disabled.
		/// </summary>
		C1Inline container = null;

		internal LinkElement()
		{
			InitializeComponent();
		}

		internal LinkElement(XElement element) : this()
		{
			SetElement(element);
		}

		public void RunAction()
		{
			// Opens NavigateUri in a new browser window whatever TargetName says; new Uri throws
			// if NavigateUri is null or not absolute.
			HtmlPage.Window.Navigate(new Uri(NavigateUri), "_blank");
		}

		public void ShowContextMenu()
		{
			ContextMenuView contextMenu = new ContextMenuView(new[] {
				new ContextMenuItem("Delete", OnDeleteMenuItemClick) { Disabled = container == null },
				new ContextMenuItem("Edit", OnEditMenuItemClick),
			});

			contextMenu.AutoCloseMenu = contextMenu.AutoHideMenu = true;
			contextMenu.Highlighted = true;
			contextMenu.HasIcons = true;

			contextMenu.ShowAtRight(this);
		}

		void OnDeleteMenuItemClick(ContextMenuItem item)
		{
			if (container == null)
			{
				return;
			}

			// Deletion needs both the container inline and an editor provided to this element; if
			// either is missing, the click does nothing.
			MergeRichTextEditor editor = this.GetProvidedStuff<MergeRichTextEditor>();
			if (editor == null)
			{
				return;
			}

			editor.DeleteInline(container);
		}

		void OnEditMenuItemClick(ContextMenuItem item)
		{
			PropertyGrid.ContextEditor editor = new Controls.PropertyGrid.ContextEditor();
			// The grid edits this object by reflection, so its changes go through the setters
			// below and update the link control at once.
			editor.SetContextBuilder(new PropertyGrid.KnownContextBuilder(new ReflectionContextProvider(this)));

			editor.ShowInWindow("Edit Link Properties");
		}

		[PropertyClassification(0, "Label", "Link")]
		public string Label
		{
			get { return this.label; }
			set
			{
				if (label == value) return;
				label = value;
				// A blank label shows "n/a" in the control, but the field keeps the real value, so
				// GetElement still writes that value.
				this.link.Content = !string.IsNullOrWhiteSpace(this.label) ? this.label : "n/a";
			}
		}

		[PropertyClassification(2, "Target Window", "Link")]
		public string TargetName
		{
			get { return this.targetName; }
			set
			{
				if (targetName == value) return;
				targetName = value;
				this.link.TargetName = targetName;
			}
		}

		[PropertyClassification(1, "Target URI", "Link")]
		public string NavigateUri
		{
			get { return this.navigateUri; }
			set
			{
				if (navigateUri == value) return;
				// The value is parsed before the field is set, so a null or non-absolute value
				// throws and the old value stays.
				this.link.NavigateUri = new Uri(value);
				navigateUri = value;
			}
		}

		public void SetElement(XElement element)
		{
			if(element == null || element.Name != "a") throw new InvalidOperationException("Invalid element type.");
			// Value joins all the text inside the anchor; if the target or href attribute is
			// missing, the current value stays.
			this.Label = element.Value;
			var target = element.Attribute("target");
			if (target != null) this.TargetName = target.Value;
			var href = element.Attribute("href");
			if (href != null) this.NavigateUri = href.Value;
		}

		public XElement GetElement()
		{
			var element = new XElement("a");
			if (!string.IsNullOrWhiteSpace(this.targetName)) element.SetAttributeValue("target", this.targetName);
			if (!string.IsNullOrWhiteSpace(this.navigateUri)) element.SetAttributeValue("href", this.navigateUri);
			element.Value = this.label;
			return element;
		}

		/// <summary>
		/// Get the inline view for the element.
		/// </summary>
		public C1Inline GetRuntimeView()
		{
			var hyperlink = new C1Hyperlink();
			hyperlink.TargetName = this.targetName;
			try
			{
				// A null or unparsable URI is swallowed, which gives a labelled hyperlink with no
				// address instead of a failed render.
				hyperlink.NavigateUri = new Uri(this.navigateUri);
			}
			catch { }
			hyperlink.Inlines.Add(new C1Run { Text = this.label });
			return hyperlink;
		}

		/// <summary>
		/// Set's the container of this element (if in a rich text editor)
		/// </summary>
		public void SetDesignContainer(C1Inline container)
		{
			this.container = container;
		}
		
		/// <summary>
		/// Get's the inline design time view for the element.
		/// </summary>
		public C1Inline GetDesignTimeView()
		{
			return GetRuntimeView(); // this element doesn't have a/d mismatch...
		}

	}

}
