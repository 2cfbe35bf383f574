/*
 * Describes an add button component with a caption and a font setting; the caption is stored as
 * the component name.
 */
namespace Welnotec.Components
{
	using System;
	using TorveNor;
	using Decisions.Silverlight.UI.Core;
	using Decisions.Silverlight.UI.Utilities;
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Properties;
	using TorveNor.Utilities.validation.Rules;

	public class SilverDynamicDataGridAddButton : ContentBase<object>
	{
		private bool isFontAttributesInitialized;

		private LabelAttributes buttonFontAttributes;

		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public LabelAttributes TextFont
		{
			get
			{
				return buttonFontAttributes;
			}

			// A null font is replaced by a new LabelAttributes, so after any set the getter never
			// returns null.
			set
			{
				if (value == null)
					buttonFontAttributes = new LabelAttributes();
				else
					buttonFontAttributes = value;

				this.OnPropertyChanged("TextFont");
			}
		}

		/// <summary>
		/// Text reads and writes ComponentName directly, and its empty-string rule is registered at
		/// BreakLevel.High.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		[EmptyStringRule(BreakLevel.High)]
		public string Text
		{
			get { return ComponentName; }
			set { ComponentName = value; }
		}
	}
}
