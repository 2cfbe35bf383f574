namespace TorveNor.ServiceLayer.Actions.Common
{
    /// <summary>How a property editor is shown.</summary>
    public enum PropertyEditorType
    {
        Inline,
        PopUp,
        Tabbed,
        EnhancedTree,
        ClassicTree,
        ClassicFlowTree,
        None,
        COMPLETE,
        Final
    }
}
