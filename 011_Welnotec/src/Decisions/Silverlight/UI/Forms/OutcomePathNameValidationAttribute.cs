/*
 * Validation rule that reports a low-severity issue when a property holds no outcome path. The
 * value may be a string array or a single string, blank entries are dropped, and anything left
 * empty, including null or another type, fails.
 */
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Linq;

namespace Decisions.Silverlight.UI.Forms
{
	public class OutcomePathNameValidationAttribute : RuleAttribute
	{
		public override ValidationIssue[] RunRule(string name, object owningObject, object value)
		{
			string[] items = null;
			if (value is string[])
				items = (string[])value;
			else if (value is string)
				items = new[] { (string)value };
			if( items != null )
			{
				items = items.Where( o => !String.IsNullOrWhiteSpace(o) ).ToArray(); 
			}
			if (items == null || items.Length == 0)
			{
				return new[] { new ValidationIssue(owningObject, "No outcome path specified.", "", BreakLevel.Low) };
			}
			return new ValidationIssue[] { };
		}
	}
}
