/*
 * A list toolbar button for decimal numbering: it keeps the C1ListTool behavior and only sets its
 * style key, tooltip and Decimal marker style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using C1.Silverlight.RichTextBox.Documents;

namespace C1.Silverlight.RichTextBox
{
  public class C1NumberingTool : C1ListTool
  {
    public C1NumberingTool()
    {
      base.DefaultStyleKey = typeof (C1NumberingTool);
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.Paragraph_Numbering);
      this.MarkerStyle = TextMarkerStyle.Decimal;
    }
  }
}
