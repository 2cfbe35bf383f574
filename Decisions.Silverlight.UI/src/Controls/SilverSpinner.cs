using System.Windows;
using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>A busy indicator: an indeterminate bar shown while IsSpinning.</summary>
    public class SilverSpinner : ContentControl
    {
        public SilverSpinner()
        {
            Content = new ProgressBar { IsIndeterminate = true, Width = 16, Height = 16 };
            Visibility = Visibility.Collapsed;
        }

        public bool IsSpinning
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
