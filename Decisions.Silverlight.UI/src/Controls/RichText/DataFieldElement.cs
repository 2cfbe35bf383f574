using System.Windows.Controls;

namespace Decisions.Silverlight.UI.Controls.RichText
{
    /// <summary>A merge field shown outside the editor's text; picking a data field for it inserts that field.</summary>
    public class DataFieldElement : ContentControl
    {
    }
}
