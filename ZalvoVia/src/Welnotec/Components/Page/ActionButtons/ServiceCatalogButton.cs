/*
 * Stores the design-time settings of an action button linked to a service catalog item, keeping
 * the item id hidden and showing its name read-only. GetElementUsages returns the base usages,
 * with a null base result treated as empty, plus a "Catalog Item" usage when the id is non-blank.
 */
using System.Collections.Generic;
using System.Web;
using TorveNor.Design.Properties;
using Welnotec.Components.Page.ServiceCatalog;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties.Attributes;


namespace Welnotec.Components.Page.ActionButtons
{
	public sealed class ServiceCatalogButton : ActionButtonBase
	{
		private string catalogItemId;

		[WritableValue, PropertyHidden]
		public string CatalogItemId
		{
			get { return catalogItemId; }
			set
			{
				if (catalogItemId == value)
					return;

				catalogItemId = value;
				OnPropertyChanged(nameof(CatalogItemId));
			}
		}

		[WritableValue, ReadonlyEditor, PropertyHiddenByValue(nameof(HasCatalogItemId), true), PropertyClassification(10, "Catalog Item", "Link Information")]
		public string CatalogItemName { get; set; }


		/// <summary>
		/// Computed from the field on each read; whitespace-only ids count as absent.
		/// </summary>
		[PropertyHidden]
		public bool HasCatalogItemId => !string.IsNullOrWhiteSpace(catalogItemId);



		public override TorveNor.Design.ElementUsageData[] GetElementUsages()
		{
			var usages = new List<TorveNor.Design.ElementUsageData>(base.GetElementUsages() ?? new TorveNor.Design.ElementUsageData[0]);

			if (!string.IsNullOrWhiteSpace(CatalogItemId))
				usages.Add(new TorveNor.Design.ElementUsageData
				{
					ToEntityId = CatalogItemId,
					Role = "Catalog Item",
				});

			return usages.ToArray();
		}
	}
}
