namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Limits which registered elements an element picker offers.</summary>
    public abstract class BaseElementRegistrationFilter
    {
    }
}
