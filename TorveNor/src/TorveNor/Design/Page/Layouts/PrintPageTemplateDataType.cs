namespace TorveNor.Design.Page.Layouts
{
    /// <summary>Which page datum a print template shows.</summary>
    public enum PrintPageTemplateDataType
    {
        Page
    }
}
