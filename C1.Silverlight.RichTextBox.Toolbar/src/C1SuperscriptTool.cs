/*
 * A toggle button for superscript. It reads and writes the range's InlineAlignment, with
 * Superscript as the checked value and Baseline as the unchecked value.
 */
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1SuperscriptTool : C1ToggleButtonTool<C1VerticalAlignment?>
  {
    public C1SuperscriptTool()
    {
      base.DefaultStyleKey = typeof (C1SuperscriptTool);
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Font_Superscript);
    }

    /// <summary>
    /// This is the same InlineAlignment property that C1SubscriptTool writes, so the two settings
    /// replace each other rather than combine.
    /// </summary>
    protected override void SetValue(C1TextRange range, C1VerticalAlignment? value)
    {
      range.InlineAlignment = value;
    }

    protected override C1VerticalAlignment? GetValue(C1TextRange range)
    {
      return range.InlineAlignment;
    }

    protected override C1VerticalAlignment? CheckedValue
    {
      get
      {
        return new C1VerticalAlignment?(C1VerticalAlignment.Superscript);
      }
    }

    /// <summary>
    /// A range at Baseline matches neither this tool's nor the subscript tool's checked value.
    /// </summary>
    protected override C1VerticalAlignment? UnCheckedValue
    {
      get
      {
        return new C1VerticalAlignment?(C1VerticalAlignment.Baseline);
      }
    }
  }
}
