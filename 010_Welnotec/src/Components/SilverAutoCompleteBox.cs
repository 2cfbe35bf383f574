/*
 * Designer component that hides three inherited list properties and adds its own InputItems array,
 * shown under "List Items" and tied by attribute to StaticListItems.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
	[WritableAttribute]
	public class SilverAutoCompleteBox : ListSingleOutputDataContentBase<object, string[]>
	{
		private string[] inputItems;

		//Hide properties that shouldn't be relevant to the user
		[PropertyHidden]
		public override bool StaticDefaultItem { get; set; }

		[PropertyHidden]
		public override string[] Items { get; set; }

		[PropertyHidden]
		public override string[] DefaultValue { get; set; }

		[WritableValue]
		[PropertyHiddenByValue(nameof(StaticListItems), true)]
		[PropertyClassification(6, "List Items", new string[] { "Data" })]
		public string[] InputItems
		{
			get
			{
				return this.inputItems;
			}
			set
			{
				// Null is stored as given, and the notification fires on every write, even when
				// the same array is assigned again.
				this.inputItems = value;
				OnPropertyChanged("InputItems");
			}
		}
	}
}
