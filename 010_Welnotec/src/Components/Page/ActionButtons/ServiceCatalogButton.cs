/*
 * Holds designer settings for a page button tied to one service catalog item. It has a hidden
 * CatalogItemId, a read-only CatalogItemName, and a HasCatalogItemId flag that the name's
 * visibility attribute refers to by name.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Editors.Attributes;
using System;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class ServiceCatalogButton : ActionButtonBase
    {
        private String catalogItemId;

        [WritableValue]
        [PropertyHidden]
        public string CatalogItemId
        {
            get
            {
                return this.catalogItemId;
            }
            set
            {
                // Assigning the same id again returns early without notifying.
                if (this.catalogItemId == value) return;
                this.catalogItemId = value;
                OnPropertyChanged(nameof(CatalogItemId));
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Catalog Item", new string[] { "Link Information" })]
        [PropertyHiddenByValue("HasCatalogItemId", true, false)]
        [ReadonlyEditor]
        public string CatalogItemName
        { get; set; }

        [PropertyHidden]
        public bool HasCatalogItemId
        {
            get
            {
                // Null, empty or whitespace-only ids give false.
                return !String.IsNullOrWhiteSpace(catalogItemId);
            }
        }

    }
}
