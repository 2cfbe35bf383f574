/*
 * An action button that refers to a service catalog item by id and shows a read-only item name. It
 * reports that item as a usage with role "Catalog Item", after the base button's usages.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class ServiceCatalogButton : ActionButtonBase
    {
        private string catalogItemId;

        [PropertyHidden]
        [WritableValue]
        public string CatalogItemId
        {
            get { return this.catalogItemId; }
            set
            {
                // Only CatalogItemId is announced here. HasCatalogItemId is recomputed each time
                // it is read.
                if (this.catalogItemId == value)
                    return;
                this.catalogItemId = value;
                this.OnPropertyChanged("CatalogItemId");
            }
        }

        /// <summary>
        /// CatalogItemName is an auto-property, so setting it raises no change notification.
        /// </summary>
        [WritableValue]
        [PropertyClassification(10, "Catalog Item", new string[] { "Link Information" })]
        [PropertyHiddenByValue("HasCatalogItemId", true)]
        [ReadonlyEditor]
        public string CatalogItemName { get; set; }

        [PropertyHidden]
        public bool HasCatalogItemId
        {
            // Whitespace-only ids count as missing.
            get { return !String.IsNullOrWhiteSpace(this.CatalogItemId); }
        }

        public override ElementUsageData[] GetElementUsages()
        {
            List<ElementUsageData> datas = new List<ElementUsageData>();
            datas.AddRange(base.GetElementUsages() ?? new ElementUsageData[0]);
            // A blank id adds nothing and leaves only the base usages. A null base result has
            // already been turned into an empty array.
            if (!string.IsNullOrWhiteSpace(this.CatalogItemId))
                datas.Add(new ElementUsageData()
                {
                    ToEntityId = this.CatalogItemId,
                    Role = "Catalog Item"
                });
            return datas.ToArray();
        }
    }
}
