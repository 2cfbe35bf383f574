/*
 * Loop-back button component whose caption is its component name, with a font setting;
 * BaseLoopBackButton<T> is an abstract generic base that adds no members to ContentBase<T>.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
	public abstract class BaseLoopBackButton<T> : ContentBase<T>
	{
	}

	public sealed class SilverLoopBackButton : BaseLoopBackButton<object>
	{
		private LabelAttributes buttonFontAttributes;

		[EmptyStringRule(TorveNor.BreakLevel.Medium)]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		[WritableValue]
		public string Text
		{
			get
			{
				return this.ComponentName;
			}
			set
			{
				// Text has no storage of its own; writing it renames the component.
				this.ComponentName = value;
			}
		}

		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[WritableValue]
		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		public LabelAttributes TextFont
		{
			get
			{
				return this.buttonFontAttributes;
			}
			set
			{
				// Null becomes a fresh LabelAttributes, so the field is null only until the first
				// write.
				if (value == null)
					this.buttonFontAttributes = new LabelAttributes();
				else
					this.buttonFontAttributes = value;
				OnPropertyChanged("TextFont");
			}
		}
	}
}
