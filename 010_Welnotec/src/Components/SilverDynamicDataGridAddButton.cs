/*
 * Add-row button for a dynamic data grid whose caption is its ComponentName, kept in a private
 * name field declared here. Setting Text renames the component and raises only the ComponentName
 * notification.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
	public class SilverDynamicDataGridAddButton : ContentBase<object>
	{
		private bool isFontAttributesInitialized;
		private LabelAttributes buttonFontAttributes;
		/// <summary>
		/// Holds the previous name only while the ComponentName notification is being raised; it is
		/// cleared right after.
		/// </summary>
		private string oldName;
		private string name;

		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		public LabelAttributes TextFont
		{
			get { return buttonFontAttributes; }
			set
			{
				// Null is replaced by a new LabelAttributes, so after any write the getter returns
				// a non-null value.
				if (value == null)
					this.buttonFontAttributes = new LabelAttributes();
				else
					this.buttonFontAttributes = value;

				OnPropertyChanged("TextFont");
			}
		}

		[WritableValue]
		[EmptyStringRule(TorveNor.BreakLevel.Medium)]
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

		[WritableValue]
		[PropertyClassification(0, "Name", new string[] { "Common" })]
		public string ComponentName
		{
			get { return this.name; }

			set
			{
				// An unchanged name returns before any state or notification changes.
				if (this.name == value) return;

				this.oldName = this.name;
				this.name = value;
				base.OnPropertyChanged("ComponentName");
				this.oldName = null;
			}
		}
	}
}
