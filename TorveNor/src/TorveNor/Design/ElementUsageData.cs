namespace TorveNor.Design
{
    /// <summary>A link from an element to another stored entity (a flow, report, folder...), in the role it plays.</summary>
    public class ElementUsageData
    {
        public string ToEntityId { get; set; }
        public string Role { get; set; }
    }
}
