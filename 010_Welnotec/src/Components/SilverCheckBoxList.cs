/*
 * Checkbox list that keeps the older setting name SelectedItemsDataName working as an alias of the
 * inherited SelectedItemDataName, both when loading and through a hidden property.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using System;

namespace Welnotec.Components
{
	public class SilverCheckBoxList : ListBase<object>
	{
		public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
		{
			base.Read(stream);
			// Applied after base.Read, so a stored value under the older key replaces whatever the
			// base loaded.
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
