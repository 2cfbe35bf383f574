/*
 * Wizard next button that reports a single outcome path for the form. NextCaption holds the button
 * text and TextFont its font styling, while DoneText and OutcomePathName both read and write the
 * inherited ComponentName, so they always hold the same value and changing either renames the
 * outcome. PossibleOutcomeNames exposes that name as a zero- or one-element array.
 */
using System;
using System.Xml.Serialization;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
	/// <summary>
	/// Silver Wizard Next Button
	/// </summary>
	[Writable]
	public sealed class SilverWizardNextButton : ContentBase<Object>, ISilverFormOutcomePathProvider
	{
		/// <summary>
		/// Caption defaults to "Next"; the EmptyStringRule on NextCaption marks an empty value as a
		/// fatal validation break.
		/// </summary>
		private string nextCaption = "Next";

		/// <summary>
		/// Starts null, so TextFont returns null until something is assigned; the setter never
		/// stores null.
		/// </summary>
		private LabelAttributes buttonFontAttributes;

		/// <summary>
		/// Caption text of button
		/// </summary>
		[WritableValue]
		[EmptyStringRule(BreakLevel.Fatal)]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		public string NextCaption 
		{ 
			get
			{
				return this.nextCaption;
			}
			set
			{
				this.nextCaption = value;
			}
		}
		
		/// <summary>
		/// Componenet Name - Public Display
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Done Text", new string[] { "Data" })]
		[EmptyStringRule(breakLevel: BreakLevel.Fatal)]
		public string DoneText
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

		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes TextFont
        {
            get
            {
				return this.buttonFontAttributes;
            }
            set
            {
				// A null assignment is swapped for a fresh LabelAttributes.
				if (value == null)
					this.buttonFontAttributes = new LabelAttributes();
				else
					this.buttonFontAttributes = value;
				this.OnPropertyChanged("TextFont");
			}
        }

		/// <summary>
		/// Outcome name for all buttons within
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Outcome Name", new string[] { "Data" })]
		[OutcomePathNameValidation()]
		public String OutcomePathName
		{
			get { return this.ComponentName; }
			set { this.ComponentName = value; }
		}

		#region ISilverFormOutcomePathProvider Members

		public String[] PossibleOutcomeNames
		{
			get
			{
				// An empty or null ComponentName yields no outcomes rather than an empty-named
				// one.
				if (String.IsNullOrEmpty(this.OutcomePathName))
					return new String[] { };
				else
					return new string[] { this.OutcomePathName };
			}
		}

		#endregion
	}
}
