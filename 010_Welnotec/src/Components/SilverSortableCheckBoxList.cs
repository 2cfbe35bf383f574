/*
 * Sortable checkbox list that keeps the older name SelectedItemsDataName working as an alias of
 * the inherited SelectedItemDataName, when loading and through a hidden property.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;

namespace Welnotec.Components
{
	public class SilverSortableCheckBoxList : ListBase<object>
	{
		public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
		{
			base.Read(stream);
			// Runs after base.Read, so a value stored under the older key replaces what the base
			// loaded.
			if (stream.ContainsValue("SelectedItemsDataName"))
			{
				this.SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
			}
		}

		[PropertyHidden]
		[Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
		public string SelectedItemsDataName
		{
			get
			{
				return this.SelectedItemDataName;
			}
			set
			{
				this.SelectedItemDataName = value;
			}
		}
	}
}
