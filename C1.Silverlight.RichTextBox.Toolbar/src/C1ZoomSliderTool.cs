/*
 * A slider that edits the editor's Zoom directly, with no converter. Its value is the same scale
 * factor that C1ZoomComboTool shows as a percentage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using C1.Silverlight;

namespace C1.Silverlight.RichTextBox
{
  public class C1ZoomSliderTool : Slider
  {
    public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof (C1ZoomSliderTool));

    public C1RichTextBox RichTextBox
    {
      get
      {
        return (C1RichTextBox) this.GetValue(C1ZoomSliderTool.RichTextBoxProperty);
      }
      set
      {
        this.SetValue(C1ZoomSliderTool.RichTextBoxProperty, value);
      }
    }

    public C1ZoomSliderTool()
    {
      C1RichTextTool.Initialize(this, C1ZoomSliderTool.RichTextBoxProperty);
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.View_Zoom);
      // The range 0.25 to 1.75 matches the combo's 25% to 175% list. Small steps move 5% and large
      // steps move 25%.
      this.Minimum = 0.25;
      this.Maximum = 1.75;
      this.SmallChange = 0.05;
      this.LargeChange = 0.25;
      this.Width = 100.0;
      // The binding is two-way, so the slider moves when Zoom is changed by other tools.
      this.SetBinding(RangeBase.ValueProperty, new Binding()
      {
        Mode = BindingMode.TwoWay
      }.From<C1ZoomSliderTool>(this, x => x.RichTextBox.Zoom));
    }
  }
}
