/*
 * Close-form button component with a caption, a font and an optional confirmation message. The
 * caption has no storage of its own: Text reads and writes ComponentName.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
	public sealed class SilverCloseFormButton : ContentBase<object>
	{
		private bool needsConfirm = false;
		/// <summary>
		/// Null until TextFont is first set; afterwards the setter never stores null.
		/// </summary>
		private LabelAttributes buttonFontAttributes = null;
		/// <summary>
		/// Starts empty rather than null, so the getter returns a string before any write.
		/// </summary>
		private string confirmMessage = String.Empty;

		[EmptyStringRule(TorveNor.BreakLevel.Low)]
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
				this.ComponentName = value;
			}
		}

		[WritableValue]
		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public LabelAttributes TextFont
		{
			get
			{
				return this.buttonFontAttributes;
			}
			set
			{
				if (value == null)
					this.buttonFontAttributes = new LabelAttributes();
				else
					this.buttonFontAttributes = value;
				OnPropertyChanged("TextFont");
			}
		}

		[WritableValue]
		[PropertyClassification(10, "Needs Confirmation", new string[] { "Action Confirmation" })]
		public bool NeedsConfirm
		{
			get
			{
				return needsConfirm;
			}
			set
			{
				// Skipping equal values avoids raising NeedsConfirm when nothing changed.
				if (this.needsConfirm == value) return;
				this.needsConfirm = value;
				OnPropertyChanged("NeedsConfirm");
			}
		}

		/// <summary>
		/// Its visibility is tied by attribute to NeedsConfirm; the message itself is kept even
		/// while confirmation is off.
		/// </summary>
		[WritableValue]
		[PropertyClassification(20, "Confirmation Message", new string[] { "Action Confirmation" })]
		[PropertyHiddenByValue("NeedsConfirm", false, true)]
		public string ConfirmationMessage
		{
			get
			{
				return confirmMessage;
			}
			set
			{
				// Strings compare by value, so reassigning the same text raises nothing.
				if (this.confirmMessage == value) return;
				this.confirmMessage = value;
				OnPropertyChanged("ConfirmationMessage");
			}
		}
	}
}
