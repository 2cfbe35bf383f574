namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>How a cell's span is worked out: the configured one, hiding the cells it covers (Consume); none (Collapse); to the last column/row (Stretch); to the next filled cell (Span).</summary>
    public enum SpanBehavior
    {
        Consume,
        Collapse,
        Stretch,
        Span
    }
}
