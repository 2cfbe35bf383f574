/*
 * Carries how an edit ended, as the EditCompleteType that AfterEditComplete handlers receive along
 * with the provider that raised the event.
 */
using System;

namespace TorveNor.Design.Properties
{
	public delegate void ContextProviderEditCompleteEventHandler(IContextProvider sender, ContextProviderEditCompleteEventArgs args);

	/// <summary>How the edit of an object ended.</summary>
	public class ContextProviderEditCompleteEventArgs : EventArgs
	{
		public ContextProviderEditCompleteEventArgs(EditCompleteType result)
		{
			Result = result;
		}

		public EditCompleteType Result { get; private set; }
	}
}
