namespace TorveNor
{
    /// <summary>
    /// How serious a <see cref="ValidationIssue"/> is, least first; from <see cref="Error"/> on it stops
    /// the object from being used. The parts' copies name the levels in several ways, so some names share a value.
    /// </summary>
    public enum BreakLevel
    {
        None,
        Info,
        Facilitator = Info,
        Trivial,
        Minor,
        Low,
        One = Low,
        Warning,
        Moderate,
        Medium,
        High,
        Error,
        Break,
        Critical,
        Fatal
    }
}
