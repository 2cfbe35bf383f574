/*
 * Remove-row button for a dynamic data grid whose caption is its ComponentName, stored in a
 * private name field declared here. Writing Text renames the component, and only the ComponentName
 * notification is raised.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
	public class SilverDynamicDataGridRemoveButton : ContentBase<object>
	{
		private bool isFontAttributesInitialized;
		private LabelAttributes buttonFontAttributes;
		/// <summary>
		/// Non-null only while the ComponentName notification runs, since it is reset to null
		/// straight after.
		/// </summary>
		private string oldName;
		private string name;

		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		[WritableValue]
		public LabelAttributes TextFont
		{
			get { return this.buttonFontAttributes; }
			set
			{
				// A null font becomes a fresh LabelAttributes, so the getter returns null only
				// before the first write.
				if (value == null)
					this.buttonFontAttributes = new LabelAttributes();
				else
					this.buttonFontAttributes = value;

				OnPropertyChanged("TextFont");
			}
		}

		[EmptyStringRule(TorveNor.BreakLevel.Medium)]
		[WritableValue]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		public string Text
		{
			get
			{
				return this.ComponentName;
			}
			set
			{
				this.ComponentName = value;
			}
		}

		[PropertyClassification(0, "Name", new string[] { "Common" })]
		[WritableValue]
		public string ComponentName
		{
			get { return this.name; }

			set
			{
				// Equal names return early, leaving both fields and notifications untouched.
				if (this.name == value) return;

				this.oldName = this.name;
				this.name = value;
				base.OnPropertyChanged("ComponentName");
				this.oldName = null;
			}
		}
	}
}
