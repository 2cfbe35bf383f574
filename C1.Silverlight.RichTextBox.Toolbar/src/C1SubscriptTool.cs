/*
 * A toggle button for subscript. It reads and writes the range's InlineAlignment, with Subscript
 * as the checked value and Baseline as the unchecked value.
 */
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1SubscriptTool : C1ToggleButtonTool<C1VerticalAlignment?>
  {
    public C1SubscriptTool()
    {
      base.DefaultStyleKey = (typeof (C1SubscriptTool));
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Font_Subscript);
    }

    /// <summary>
    /// This is the same InlineAlignment property that C1SuperscriptTool writes, so setting
    /// subscript replaces any superscript on the range.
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
        return new C1VerticalAlignment?(C1VerticalAlignment.Subscript);
      }
    }

    /// <summary>
    /// Baseline is also the value the superscript tool uses when unchecked.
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
