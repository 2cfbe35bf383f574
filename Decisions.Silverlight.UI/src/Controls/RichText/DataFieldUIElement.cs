using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using C1.Silverlight.RichTextBox.Documents;

namespace Decisions.Silverlight.UI.Controls.RichText
{
    /// <summary>A merge field inside the merge editor's text: shown as its key, written to HTML as &lt;input name=key&gt;.</summary>
    public class DataFieldUIElement : C1InlineUIContainer
    {
        string fieldKey;

        public string FieldKey
        {
            get { return fieldKey; }
            set
            {
                fieldKey = value;
                Content = new Border
                {
                    Background = Brushes.LightYellow,
                    BorderBrush = Brushes.Goldenrod,
                    BorderThickness = new Thickness(1),
                    Child = new TextBlock { Text = "«" + value + "»" }
                };
                NotifyChanged();
            }
        }
    }
}
