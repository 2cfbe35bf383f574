/*
 * Marker attribute for properties, allowed once per property and inherited. All three constructors
 * ignore their arguments and store nothing.
 */
using System;
using TorveNor.ServiceLayer.Services.Folder;

namespace Welnotec.Components.Page.Charts
{
	[AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
	public class ChartSourcePickerEditorAttribute : Attribute
	{
		public ChartSourcePickerEditorAttribute(SystemFolder rootFolder)
		{
			
		}
		
		public ChartSourcePickerEditorAttribute(string rootFolderId)
		{
			
		}

		public ChartSourcePickerEditorAttribute()
		{
			
		}
	}
}
