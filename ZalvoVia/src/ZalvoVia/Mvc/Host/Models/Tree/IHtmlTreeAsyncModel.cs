using System;

namespace ZalvoVia.Mvc.Host.Models.Tree
{
	/// <summary>
	/// A tree that loads its nodes asynchronously; Initialized or InitializeError reports the
	/// outcome.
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
		event EventHandler<HtmlTreeAsyncModelErrorArgs> InitializeError;
		bool IsInitialized { get; }
	}
}
