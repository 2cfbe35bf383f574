/*
 * A rich text display variant whose Static Input flag is hidden from the property grid and kept in
 * its own field.
 */
namespace Welnotec.Components
{
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Properties;

    public class SilverRichLabel : SilverRichTextDisplay
	{
		bool staticInput;
		
		[PropertyHidden]
		[WritableValue]
		public override bool StaticInput
		{
			get { return this.staticInput; }
			set { this.staticInput = value;}
		}
	}
}
