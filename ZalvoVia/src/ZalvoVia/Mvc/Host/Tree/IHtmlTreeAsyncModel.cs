using System;

namespace ZalvoVia.Mvc.Host.Tree
{
	/// <summary>
	/// Async tree in this namespace; unlike the Models.Tree version it has no error event.
	/// </summary>
	public interface IHtmlTreeAsyncModel : IHtmlTreeModel
	{
		/// <summary>
		/// Initialize before tree is delivered
		/// </summary>
		void Initialize();
		/// <summary>
		/// Called after each node is initialize.  When called the method ProcessNode should be run. 
		/// ProcessNode returns parameter if model has not ProcessDataNode object. 
		/// </summary>
		event EventHandler Initialized;
		bool IsInitialized { get; }
	}
}
