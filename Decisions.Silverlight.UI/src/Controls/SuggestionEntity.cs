namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>One suggestion: the text shown and the item it stands for.</summary>
    public class SuggestionEntity
    {
        public string EntityName { get; set; }
        public object Tag { get; set; }
    }
}
