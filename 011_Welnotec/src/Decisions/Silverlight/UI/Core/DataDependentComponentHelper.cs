/*
 * Holds two public string-keyed form data dictionaries that stay null until something assigns
 * them.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Decisions.Silverlight.UI.Core
{

	public class DataDependentComponentHelper
	{
		public Dictionary<string, Object> FormData = null;
		public Dictionary<string, Object> CurrentFormData = null;
	}
}
