using System;

namespace TorveNor.Design.Properties
{
	public delegate void ContextProviderEventHandler(IContextProvider sender, ContextProviderEventArgs args);

	/// <summary>The node of an edited object that changed, by its path.</summary>
	public class ContextProviderEventArgs : EventArgs
	{
		public ContextProviderEventArgs(string[] path, ContextNode node)
		{
			Path = path;
			Node = node;
		}

		public string[] Path { get; private set; }
		public ContextNode Node { get; private set; }
	}
}
