/*
 * A zoom combo box that shows percentages from 25 to 175, while the editor's Zoom is a scale
 * factor. The private converter turns one into the other in both directions over a two-way binding
 * on SelectedItem.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using C1.Silverlight;
using C1.Silverlight.RichTextBox;

namespace C1.Silverlight.RichTextBox
{
  public class C1ZoomComboTool : C1ComboBox
  {
    public static readonly DependencyProperty RichTextBoxProperty = C1RichTextTool.RegisterProperty(typeof (C1ZoomComboTool));

    public C1RichTextBox RichTextBox
    {
      get
      {
        return (C1RichTextBox) this.GetValue(C1ZoomComboTool.RichTextBoxProperty);
      }
      set
      {
        this.SetValue(C1ZoomComboTool.RichTextBoxProperty, value);
      }
    }

    public C1ZoomComboTool()
    {
      C1RichTextTool.Initialize(this, C1ZoomComboTool.RichTextBoxProperty);
      this.DefaultStyleKey = typeof (C1ZoomComboTool);
      ToolTipService.SetToolTip(this, C1.Silverlight.RichTextBox.Resources.C1_Silverlight_RichTextBox_Toolbar.View_Zoom);
      // The binding is two-way, so a chosen percentage sets Zoom, and a Zoom set elsewhere shows
      // in the box.
      this.SetBinding(C1ComboBox.SelectedItemProperty, new Binding()
      {
        Mode = BindingMode.TwoWay,
        Converter = new C1ZoomComboTool.ZoomScaleConverter()
      }.From<C1ZoomComboTool>(this, x => x.RichTextBox.Zoom));
      this.ItemsSource = new double[7]
      {
        25.0,
        50.0,
        75.0,
        100.0,
        125.0,
        150.0,
        175.0
      };
    }

    private class ZoomScaleConverter : IValueConverter
    {
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        if (value is double)
        {
          double num = (double) value;
          // Rounding gives whole percentages, so 0.75 becomes 75.0 and matches a list entry. A
          // value that is not a double shows 100.
          return Math.Round(num * 100.0);
        }
        else
          return 100.0;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // Strings are parsed, and null or unparseable input falls back to 100. The percentage is
        // clamped to 10–999 before scaling, so "250" gives 2.5, 5 gives 0.1 and 2000 gives 9.99.
        double result = 100.0;
        if (value is double)
        {
          result = (double) value;
        }
        else
        {
          if (value != null)
          {
            if (!double.TryParse(value.ToString(), out result))
              result = 100.0;
          }
        }

        return Math.Min(Math.Max(result, 10.0), 999.0) / 100.0;
      }
    }
  }
}
