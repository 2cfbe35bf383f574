/*
 * Describes a check box component whose value is a nullable bool, with designer settings for its
 * caption text, font, translation flag and three-state mode. Property setters store the value and
 * raise change notifications. Read and Save extend the base persistence with a separately stored
 * "Translate" entry.
 */
namespace Welnotec.Components
{
	using Decisions.Silverlight.UI.Core;
	using Decisions.Silverlight.UI.Utilities;
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Properties;

	public sealed class SilverCheckBox : DataContentBase<object, bool?>
	{
		private LabelAttributes CheckBoxFontAttributes;
		private bool translate = true;
		private string text;
		private bool isThreeState;
		private bool staticInput;

		[PropertyHidden]
		public override bool StaticInput {
			get { return staticInput; }
			set { staticInput = value; }
		}

		[WritableValue]
		[PropertyClassification(4, "CheckBox Font Attributes", new string[] { "Common" }), PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public LabelAttributes TextFont
		{
			get
			{
				return CheckBoxFontAttributes;
			}

			// A null font is replaced with a fresh LabelAttributes, so once this setter has run
			// the getter never returns null.
			set
			{
				if (value == null)
					CheckBoxFontAttributes = new LabelAttributes();
				else
					CheckBoxFontAttributes = value;

				OnPropertyChanged("TextFont");
			}
		}

		[WritableValue]
		[PropertyClassification(5, "Text", new string[] { "Data" })]
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				OnPropertyChanged("Text");
			}
		}

		[PropertyClassification(40, "Translate Text", new[] { "Data" })]
		public bool Translate {
			get { return translate; }
			set { ChangeProperty(ref translate, value, "Translate"); }
		}

		[PropertyClassification(6, "Is Three State", new string[] { "Data" })]
		[WritableValue]
		public bool IsThreeState { get { return isThreeState; } set { isThreeState = value; OnPropertyChanged("IsThreeState"); } }

		[WritableValue]
		[PropertyHidden]
		public override bool? DefaultValue { get {
			if (!IsThreeState)
				return base.DefaultValue ?? false;
			return base.DefaultValue; } set { 
				base.DefaultValue = value; }  
		}

		public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
		{
			base.Read(stream);
			// Translate is persisted only through this key; when stored data lacks it, the field
			// keeps its initial true.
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
