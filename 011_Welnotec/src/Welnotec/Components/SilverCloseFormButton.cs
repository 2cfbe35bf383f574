/*
 * Describes a button component with a caption, a font, a translation flag and an optional
 * confirmation message. The caption is the component name itself. Read and Save add the
 * "Translate" entry to what the base class persists.
 */
namespace Welnotec.Components
{
	using Decisions.Silverlight.UI.Core;
	using Decisions.Silverlight.UI.Utilities;
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Properties;
	using TorveNor.Utilities.validation.Rules;

	public sealed class SilverCloseFormButton : ContentBase<object>
	{
		private LabelAttributes buttonFontAttributes;
		private bool translate = true;
		private bool needsConfirm = false;
		private string confirmMessage = string.Empty;

		/// <summary>
		/// Text has no field of its own: reading or writing it reads or writes ComponentName, and
		/// the empty-string rule applies to that name.
		/// </summary>
		[EmptyStringRule]
		[PropertyClassification(1, "Text", new string[] { "Data" })]
		[WritableValue]
		public string Text
		{
			get { return ComponentName; }
			set { ComponentName = value; }
		}

		[PropertyClassification(2, "Button Font Attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public LabelAttributes TextFont {
			get {
				return buttonFontAttributes;
			}

			// Null is replaced with a new LabelAttributes, so the stored font is never null after
			// a set.
			set {
				if (value == null)
					buttonFontAttributes = new LabelAttributes();
				else
					buttonFontAttributes = value;

				this.OnPropertyChanged("TextFont");
			} 
		}

		[PropertyClassification(40, "Translate Text", new[] { "Data" })]
		public bool Translate {
			get { return translate; }
			set { ChangeProperty(ref translate, value, "Translate"); }
		}

		[WritableValue]
		[PropertyClassification(10, "Needs Confirmation", new string[] { "Action Confirmation" })]		
		public bool NeedsConfirm
		{
			get { return needsConfirm; }
			set
			{
				// Assigning the current value returns early, so no change notification is raised.
				if (needsConfirm == value)
					return;

				needsConfirm = value;
				this.OnPropertyChanged("NeedsConfirm");
			}
		}

		/// <summary>
		/// Visibility depends on the value of NeedsConfirm. Like NeedsConfirm's setter, this setter
		/// skips the notification when the value is unchanged.
		/// </summary>
		[PropertyHiddenByValue("NeedsConfirm", false, true)]
		[WritableValue]
		[PropertyClassification(20, "Confirmation Message", new string[] { "Action Confirmation" })]
		public string ConfirmationMessage
		{
			get { return confirmMessage; }
			set
			{
				if (confirmMessage == value)
					return;

				confirmMessage = value;
				OnPropertyChanged("ConfirmationMessage");
			}
		}

		public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
		{
			base.Read(stream);
			// A stored entry overwrites Translate only when present; otherwise Translate stays
			// true.
			if (stream.ContainsValue("Translate"))
				this.Translate = stream.GetValue<bool>("Translate");
		}

		public override void Save(TorveNor.Design.ConfigurationStorage.WriteStream stream)
		{
			base.Save(stream);
			stream.Add("Translate", Translate);
		}
	}
}
