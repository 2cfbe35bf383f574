namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>Where the services clients find their services: on this machine's server.</summary>
    public enum FactoryMode
    {
        SingleMachine
    }
}
