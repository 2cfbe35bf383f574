namespace TorveNor.ServiceLayer.Actions
{
    /// <summary>How the portal's actions bar shows an action.</summary>
    public enum ActionDisplayType
    {
        Button,
        Link,
        Menu,
        Overflow,
        Primary,
        Secondary
    }
}
