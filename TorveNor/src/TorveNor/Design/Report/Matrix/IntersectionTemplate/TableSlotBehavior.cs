namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>What a configured row or column does when all its cells are data-bound and empty: is dropped.</summary>
    public enum TableSlotBehavior
    {
        Consume
    }
}
