using System.Windows;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
	#region C1InsertSymbolTool

	/// <summary>
	/// Represents tool dropdown to insert symbols for unavailable characters.It can be used like ToolbarDropdown.
	/// </summary>
	public class C1InsertSymbolTool : Toolbar.C1ToolbarDropDown
	{
		/// <summary>
		/// Identifies the <see cref="RichTextBox"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof(C1InsertSymbolTool));

		/// <summary>
		/// Insert Symbol Tool.
		/// </summary>
		public C1InsertSymbolTool()
		{
			DefaultStyleKey = typeof(C1InsertSymbolTool);
			C1RichTextTool.Initialize(this, RichTextBoxProperty);
			System.Windows.Controls.ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Insert_InsertSymbol);
			// The Proxy is the drop-down's content, so the symbol picker in the template binds to
			// the Proxy and not to the tool itself.
			Content = new Proxy(this);
		}

		#region Proxy

		/// <summary>
		/// Delegate for the dropdown.   This is so that the dropdown can share its Content without
		/// causing memory leaks.
		/// </summary>
		public class Proxy : DependencyObject
		{
			C1InsertSymbolTool _tool;

			internal Proxy(C1InsertSymbolTool tool)
			{
				_tool = tool;
				// These are the characters the drop-down offers, one item for each character.
				SetValue(ItemsProperty, "«»&·•†‡¶$€¢£§¥¢¤®©™≠≈±≤≥÷×∞αβΔµΩ∑Ø∠½¼¾²³‰ƒ".ToCharArray());
			}

			static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(char[]), typeof(Proxy),
		new PropertyMetadata(null));

			static readonly DependencyProperty SelectionProperty = DependencyProperty.Register("Selection", typeof(char), typeof(Proxy),
				new PropertyMetadata('\0', OnSelectionChanged));

			static void OnSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
			{
				try
				{
					Proxy p = (Proxy)d;
					char s = (char)args.NewValue;
					if (s != '\0')
					{
						p._tool.OnSelectionChanged(s);
						// The value is set back to '\0' straight after it is handled, so choosing
						// the same symbol again still counts as a change.
						p.SetValue(SelectionProperty, '\0');
					}
				}
				catch (System.InvalidCastException) { }
			}
		}

		#endregion Proxy

		#region SelectionChanged

		internal void OnSelectionChanged(char c)
		{
			if (RichTextBox != null)
			{
				using (new Documents.DocumentHistoryGroup(RichTextBox.DocumentHistory))
				{
					// The selected text is replaced by the symbol, and this is recorded as one
					// undo step.
					RichTextBox.Selection.Text = c.ToString();
					RichTextBox.Focus();
				}
			}
			// The drop-down closes even when no editor is bound.
			IsDropDownOpen = false;
		}

		#endregion SelectionChanged

		/// <summary>
		/// Gets or sets the RichTextBox.
		/// </summary>
		public C1RichTextBox RichTextBox
		{
			get { return (C1RichTextBox)GetValue(RichTextBoxProperty); }
			set { SetValue(RichTextBoxProperty, value); }
		}
	}

	#endregion C1InsertSymbolTool
}
