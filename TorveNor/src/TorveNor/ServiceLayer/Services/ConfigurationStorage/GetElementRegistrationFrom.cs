namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Where an element picker's tree takes its registrations from.</summary>
    public enum GetElementRegistrationFrom
    {
        Memory,
        Disk,
        SelectionFolder,
        Library
    }
}
