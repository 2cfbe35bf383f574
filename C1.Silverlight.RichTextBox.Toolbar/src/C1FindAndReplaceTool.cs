using System.Windows;
using System.Windows.Controls.Primitives;
using C1.Silverlight.Toolbar;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool dropdown to find or replace text in a RichTextBox
	/// It can be used to find like ToolbarDropdown.
	/// </summary>
	public class C1FindAndReplaceTool : C1ToolbarDropDown, IUpdateableTool
	{
		/// <summary>
		/// Identifies the <see cref="RichTextBox"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1FindAndReplaceTool));

		/// <summary>
		/// Remembers the editor the current Proxy was built for, so a new Proxy is made only when
		/// the editor changes.
		/// </summary>
		private C1RichTextBox _oldRichTextBox;

		/// <summary>
		/// Represents FindAndReplace Tool.
		/// </summary>
		public C1FindAndReplaceTool()
		{
			DefaultStyleKey = typeof(C1FindAndReplaceTool);
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_FindAndReplace);
		}

		/// <summary>
		/// Refresh IsEnabled status property.
		/// </summary>
		public void Update()
		{
			// A new Proxy is built only when the bound editor has changed; otherwise the existing
			// drop-down content is kept.
			if (_oldRichTextBox != RichTextBox)
			{
				// The drop-down content is a plain holder object rather than the editor or the
				// tool itself, so the template can bind to both.
				Content = new Proxy { DropDown = this, RichTextBox = RichTextBox };
				_oldRichTextBox = RichTextBox;
			}
		}

		/// <summary>
		/// Gets or sets the RichTextBox.
		/// </summary>
		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}

		/// <summary>
		/// Delegate for the dropdown.   This is so that the dropdown can share its Content without
		/// causing memory leaks.
		/// </summary>
		public class Proxy
		{
			/// <summary>
			/// Gets or sets the dropdown.
			/// </summary>
			public C1DropDown DropDown { get; set; }

			/// <summary>
			/// Gets or sets the RichTextBox.
			/// </summary>
			public C1RichTextBox RichTextBox { get; set; }
		}
	}
}
