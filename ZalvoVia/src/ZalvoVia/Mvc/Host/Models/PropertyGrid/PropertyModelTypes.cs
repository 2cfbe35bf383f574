using TorveNor;
using TorveNor.ComponentData;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities;
using System;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Data.SqlTypes;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid
{
	#region Linking Interface

	/// <summary>
	/// Represents a linkable object
	/// </summary>
	public interface IHtmlLinkableNode
	{
		/// <summary>
		/// Object is a linked object
		/// </summary>
		bool IsLinked { get; set; }

		/// <summary>
		/// Object is an edge of a link pair
		/// </summary>
		bool IsTarget { get; set; }

		/// <summary>
		/// Object is a parent and has decendents that are linked.
		/// </summary>
		bool HasLinkedChildren { get; set; }

		/// <summary>
		/// Represents the class as being temporarily linked to show which selections are valid targets for linking
		/// </summary>
		bool IsTemporaryLinked { set; }

		/// <summary>
		/// Return string used to show information about the target of the link.
		/// </summary>
		string Information { get; }
	}

	#endregion

    /// <summary>
    /// Interface used to allow custom nodes to be displayed when dropping onto a node. Such as Form Inputs for control input data.
    /// </summary>
	public interface IMappingToNode
	{
		/// <summary>
		/// Return the data being provided by this data node
		/// </summary>
		DataDescription Data { get; }

		/// <summary>
		/// Allows for the drop new node (based on this data) to exist at the root level
		/// </summary>
		IMappingToNode ParentNode { get; }
	}




   
    /// <summary>
    /// Where a property editor places its label; None shows no label.
    /// </summary>
    public enum PropertyEditorLabelPlacement
    {
        None,
        Left,
        Top,
    }
}
