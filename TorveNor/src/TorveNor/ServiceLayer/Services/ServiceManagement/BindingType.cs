namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    /// <summary>The binding a service is reached over (here: BasicHttp on the loopback; named pipes fail on Mono).</summary>
    public enum BindingType
    {
        NetHTTP,
        NetNamedPipe
    }
}
