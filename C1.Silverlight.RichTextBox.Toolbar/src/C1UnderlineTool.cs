/*
 * Lets a toolbar button turn underlining on and off. The toggle base class works through the
 * range's TextDecorations: GetValue reads them, and SetValue writes CheckedValue or UnCheckedValue
 * for the checked and unchecked states.
 */
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  /// <summary>
  /// Toggles underline; checked applies the Underline decoration set.
  /// </summary>
  public class C1UnderlineTool : C1ToggleButtonTool<C1TextDecorationCollection>
  {
    /// <summary>
    /// Pointing DefaultStyleKey at this type makes the control use its own template, and the
    /// tooltip text comes from the toolbar's resources.
    /// </summary>
    public C1UnderlineTool()
    {
      base.DefaultStyleKey = (typeof (C1UnderlineTool));
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Font_Underline);
    }

    protected override void SetValue(C1TextRange range, C1TextDecorationCollection value)
    {
      range.TextDecorations = value;
    }

    protected override C1TextDecorationCollection GetValue(C1TextRange range)
    {
      return range.TextDecorations;
    }

    protected override C1TextDecorationCollection CheckedValue
    {
      get
      {
        return C1TextDecorations.Underline;
      }
    }

    protected override C1TextDecorationCollection UnCheckedValue
    {
      get
      {
        // Null clears every decoration on the range, not just the underline.
        return null;
      }
    }
  }
}
