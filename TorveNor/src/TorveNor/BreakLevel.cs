namespace TorveNor
{
    /// <summary>How badly a validation issue breaks its element.</summary>
    public enum BreakLevel
    {
        Fatal
    }
}
