namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Offers only elements of the given types.</summary>
    public class ElementTypeFilter : BaseElementRegistrationFilter
    {
        public ElementType[] Attributes { get; set; }
    }
}
