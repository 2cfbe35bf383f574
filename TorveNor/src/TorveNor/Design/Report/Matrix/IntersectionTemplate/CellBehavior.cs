namespace TorveNor.Design.Report.Matrix.IntersectionTemplate
{
    /// <summary>What a data-bound cell with no value does: keeps its place (Consume), or is removed and the cells after it in its row (PushRight) or column (PushDown) move back.</summary>
    public enum CellBehavior
    {
        Consume,
        PushRight,
        PushDown
    }
}
