/*
 * The binding kinds an endpoint definition can report through its Type property.
 */
namespace TorveNor.ServiceLayer.Services.ServiceManagement
{
    public enum BindingType
    {
        NetTCP,
        NetHTTP,
        NetNamedPipe,
        WSHTTP
    }
}
