using System.Windows;
using C1.Silverlight.RichTextBox.Documents;
using C1.Silverlight.Toolbar;

namespace C1.Silverlight.RichTextBox
{
	/// <summary>
	/// Represents tool dropdown to insert a table.
	/// It can be useful in enterprise scenarios to create data entry forms without coding. It can be used like ToolbarDropdown.
	/// </summary>
	public class C1InsertTableTool : C1ToolbarDropDown, IUpdateableTool
	{
		/// <summary>
		/// Identifies the <see cref="RichTextBox"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1InsertTableTool));

		private C1RichTextBox _oldRichTextBox;

		/// <summary>
		/// Represents InsertTableTool.
		/// </summary>
		public C1InsertTableTool()
		{
			DefaultStyleKey = typeof(C1InsertTableTool);
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Tools_InsertTable);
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
