/*
 * A color tool for text highlighting. The chosen brush becomes the range's InlineBackground, and
 * everything else comes from C1ColorTool.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1TextHighlightTool : C1ColorTool
  {
    public C1TextHighlightTool()
    {
      base.DefaultStyleKey = (typeof (C1TextHighlightTool));
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Font_TextHighlightColor);
    }

    protected override void SetValue(C1TextRange range, Brush brush)
    {
      range.InlineBackground = brush;
    }
  }
}
