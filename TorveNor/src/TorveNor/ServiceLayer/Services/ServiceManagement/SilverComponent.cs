namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>An entry of a module's SilverlightDlls\Components.xml: a component to register in the components folder.</summary>
    public class SilverComponent
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string ClassName { get; set; }
        public ComponentType Type { get; set; }
    }
}
