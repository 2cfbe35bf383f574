/*
 * Keeps a static map from element type plus optional subtype to a handler Type, and creates a new
 * handler instance on each lookup.
 */
using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Forms
{
	public static class FormDesignerHandlerRegistry
	{
		private static Dictionary<string, Type> handlers;
		
		static FormDesignerHandlerRegistry()
		{
			handlers = new Dictionary<string, Type>();
		}

		public static void Register(string elementType, string subElementType, Type handlerType)
		{
			if (handlerType == null)
				throw new ArgumentNullException("handlerType");
			// The key is the two strings joined, a null subtype joining as empty; registering an
			// existing key replaces its type.
			handlers[elementType + (subElementType ?? string.Empty)] = handlerType;
		}

		public static IDesignerHandler GetHandler(string elementType, string subElementType)
		{
			Type handlerType = null;
			string str = elementType + (subElementType ?? string.Empty);
			if (handlers.ContainsKey(str))
			{
				handlerType = handlers[str];
			}
			else
			{
				// Falls back to the element type alone when the combined key is unknown.
				str = elementType;
				if (handlers.ContainsKey(str))
					handlerType = handlers[str];
			}
			// Returns null when nothing matches or the registered type is not an IDesignerHandler.
			return handlerType == null ? null : (Activator.CreateInstance(handlerType) as IDesignerHandler);
		}
	}
}
