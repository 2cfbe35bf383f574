namespace TorveNor.ServiceLayer.Actions.Common
{
	/// <summary>How a property editor shows an object.</summary>
	public enum PropertyEditorType
	{
		PopUp,
		Final,
		COMPLETE,
		EnhancedTree,
		Tabbed,
		ClassicTree,
		ClassicFlowTree
	}
}
