/*
 * Abstract list variant of DataContentBase that adds flags for static items and a static default,
 * an items value of the data type DT, and the name of the selected-items output. Unlike ListBase,
 * its setters store the value without any cascade between flags, and each raises a change
 * notification for its own name only, except Items, which raises none. StaticInput and DataName
 * are declared again only to attach hiding and classification attributes, and both pass straight
 * through to the base.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    [Writable]
    public abstract class ListDataContentBase<CT, DT> : DataContentBase<CT, DT>
    {
        bool staticListItems;
        bool staticDefaultItem;
        DT items;
        string selectedItemsDataName;

        #region Input Data

        /// <summary>
        /// True if List Items is static (hardCoded into stepview)
        /// </summary>
        [WritableValue]
        [PropertyClassification(5, "Static List Items", new string[] { "Data" })]
        public bool StaticListItems
        {
            get { return staticListItems; }
            set
            {
                staticListItems = value;
                OnPropertyChanged("StaticListItems");
            }
        }

        [PropertyHidden]
        public override bool StaticInput
        {
            get { return base.StaticInput; }
            set { base.StaticInput = value; }
        }

        /// <summary>
        /// Name of the data (list items)
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("StaticListItems", true)]
        [PropertyClassification(6, "List Items Data Name", new string[] { "Data" })]
        public new string DataName
        {
            // Declared with new, so code holding a DataContentBase reference uses the base
            // property and its attributes. Both routes read and write the same base.DataName
            // value.
            get { return base.DataName; }
            set { base.DataName = value; }
        }


        /// <summary>
        /// True if Initial (selected) value  is static (hardCoded into stepview)
        /// </summary>
        [PropertyClassification(7, "Static Default Item", new string[] {"Data"})]
        [WritableValue]
        public virtual bool StaticDefaultItem
        {
            get { return staticDefaultItem; }
            set
            {
                staticDefaultItem = value;
                OnPropertyChanged("StaticDefaultItem");
            }
        }

        [WritableValue]
        public virtual DT Items
        {
            get { return items; }
            set { items = value; }
        }

        #endregion

        #region Output Data

        [PropertyClassification(9, "Selected Items Data Name", new string[] {"Data"})]
        [WritableValue]
        public string SelectedItemsDataName
        {
            get { return selectedItemsDataName; }
            set
            {
                selectedItemsDataName = value;
                OnPropertyChanged("SelectedItemsDataName");
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds no members and only provides a separate type to derive from.
    /// </summary>
    public abstract class ListSingleOutputDataContentBase<CT,DT> : ListDataContentBase<CT,DT>
    {
    }
}
