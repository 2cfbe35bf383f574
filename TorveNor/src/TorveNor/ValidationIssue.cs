namespace TorveNor
{
    /// <summary>One problem found on an object: who has it (<see cref="Source"/>), why (<see cref="Reason"/>), how serious and on which property.</summary>
    public class ValidationIssue
    {
        public ValidationIssue() { }

        public ValidationIssue(object source, string reason) : this(source, reason, null, BreakLevel.Error, null) { }

        public ValidationIssue(object source, string reason, string details) : this(source, reason, details, BreakLevel.Error, null) { }

        public ValidationIssue(object source, string reason, string details, BreakLevel level) : this(source, reason, details, level, null) { }

        public ValidationIssue(object source, string reason, string details, BreakLevel level, string referenceProperty)
        {
            Source = source;
            Reason = reason;
            Details = details;
            Level = level;
            ReferenceProperty = referenceProperty;
        }

        public ValidationIssue(string reason, string details, BreakLevel level) : this(null, reason, details, level, null) { }

        public object Source { get; set; }
        public string Reason { get; set; }
        public string Details { get; set; }
        public BreakLevel Level { get; set; }
        /// <summary>The name of the property the issue is about, or null for the whole object.</summary>
        public string ReferenceProperty { get; set; }

        public ValidationIssue Clone()
        {
            return (ValidationIssue)MemberwiseClone();
        }

        public override string ToString()
        {
            return Level + ": " + Reason;
        }
    }
}
