namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    public enum InstanceStatus
    {
        Stopped,
        Starting,
        Running
    }
}
