/*
 * A toggle button for right alignment. It reads and writes the range's TextAlignment, giving its
 * C1ToggleButtonTool base Right as the checked value and Left as the unchecked value.
 */
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1RightAlignTool : C1ToggleButtonTool<C1TextAlignment?>
  {
    public C1RightAlignTool()
    {
      base.DefaultStyleKey = typeof (C1RightAlignTool);
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Paragraph_AlignTextRight);
    }

    protected override void SetValue(C1TextRange range, C1TextAlignment? value)
    {
      range.TextAlignment = value;
    }

    protected override C1TextAlignment? GetValue(C1TextRange range)
    {
      return range.TextAlignment;
    }

    protected override C1TextAlignment? CheckedValue
    {
      get
      {
        return new C1TextAlignment?(C1TextAlignment.Right);
      }
    }

    /// <summary>
    /// The unchecked value is an explicit Left, not null.
    /// </summary>
    protected override C1TextAlignment? UnCheckedValue
    {
      get
      {
        return new C1TextAlignment?(C1TextAlignment.Left);
      }
    }
  }
}
