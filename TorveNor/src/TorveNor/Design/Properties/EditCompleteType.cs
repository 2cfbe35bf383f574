namespace TorveNor.Design.Properties
{
    /// <summary>How an editing session over a context provider ends.</summary>
    public enum EditCompleteType
    {
        Ok,
        Cancel,
        Accept,
        Save,
        CloseWithoutRemoving,
        OK = Ok,
        CANCEL = Cancel
    }
}
