namespace TorveNor
{
    /// <summary>One problem found on an element (a property of its source), with its break level.</summary>
    public class ValidationIssue
    {
        public ValidationIssue(object source, string message, string details, BreakLevel level, string propertyName)
        {
            Source = source;
            Message = message;
            Details = details;
            Level = level;
            PropertyName = propertyName;
        }

        public object Source { get; private set; }
        public string Message { get; private set; }
        public string Details { get; private set; }
        public BreakLevel Level { get; private set; }
        public string PropertyName { get; private set; }
    }
}
