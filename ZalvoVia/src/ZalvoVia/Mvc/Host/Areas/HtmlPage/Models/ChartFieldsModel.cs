/*
 * Keeps the ordered list of chart fields in use against a fixed set of available definitions.
 * Initially the items are the used fields, or the first available definition when none are used.
 * In single-field mode Items exposes only the first item and CanAddItems is false, but the list
 * keeps every entry. Moves locate the item with IndexOf and then call SwitchFields, which
 * refreshes the two swapped items and invalidates once.
 */
using TorveNor.Design.Report.SubcalcFields;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ChartFieldsModel : INotifyPropertyChanged
    {
        private IEnumerable<SubCalcFieldDefinition> availableFields;
        private List<ChartFieldModel> items;
        private bool useMultipleFields;

        public ChartFieldsModel(SubCalcFieldDefinition[] availableFields, SubCalcFieldDefinition[] usedFields)
        {
            // ToList takes a snapshot, so later changes to the caller's array are not seen by
            // AvailableFields or CanAddItems.
            this.availableFields = availableFields.ToList(); 
            items = new List<ChartFieldModel>();

            if (usedFields.Length > 0)
            {
                foreach (SubCalcFieldDefinition field in usedFields)
                    items.Add(new ChartFieldModel(this, field));
            }
            else if (availableFields.Length > 0)
            {
                items.Add(new ChartFieldModel(this, availableFields[0]));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises no PropertyChanged, so bound views see the new mode only after another
        /// notification.
        /// </summary>
        public bool UseMultipleFields
        {
            get { return useMultipleFields; }
            set
            {
                useMultipleFields = value;
            }
        }

        public System.Collections.Generic.IEnumerable<ChartFieldModel> Items
        {
            // Take(1) on an empty list gives an empty sequence.
            get { return UseMultipleFields ? items : items.Take(1); }
        }

        /// <summary>
        /// Ignores the mode and requires two or more items, so at least one remains.
        /// </summary>
        public bool CanRemoveItem
        {
            get { return items.Count > 1; }
        }

        public bool CanAddItems
        {
            get { 
                if (!UseMultipleFields) return false;
                // Compares counts only: with 3 definitions and 3 items nothing can be added.
                if (items.Count == availableFields.Count()) return false;
                return true;
            }
        }

        public IEnumerable<ChartFieldModel> AvailableFields
        {
            get
            {
                // Built lazily with a new ChartFieldModel per definition on each enumeration;
                // Contains uses ChartFieldModel.Equals, so definitions already in use are skipped.
                foreach (var item in availableFields.Select(f => new ChartFieldModel(this, f)))
                {
                    if (!items.Contains(item))
                        yield return item;
                }
            }
        }
        
        public void AddNewChartField()
        {
            // Takes the first unused definition in the order of the available list; CanAddItems
            // reports whether one remains.
            ChartFieldModel newField = AvailableFields.FirstOrDefault();
            items.Add(newField);
        }

        /// <summary>
        /// Compares the three values directly, so any SubCalcFieldDefinition can be found, unlike
        /// Equals, which needs the exact type; returns the first match or -1.
        /// </summary>
        public int IndexOf(SubCalcFieldDefinition field)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].FieldName == field.FieldName && items[i].TypeOfCalc == field.TypeOfCalc && items[i].OutputName == field.OutputName)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// An unknown field is ignored, and removal triggers no refresh.
        /// </summary>
        public void Remove(SubCalcFieldDefinition field)
        {
            int index = IndexOf(field);

            if (index > -1)
                items.RemoveAt(index);
        }

        /// <summary>
        /// Both indexes must be valid list positions; Index, IsFirst and IsLast are not updated by
        /// the swap.
        /// </summary>
        public void SwitchFields(int firstIndex, int secondIndex)
        {
            ChartFieldModel oldField = items[firstIndex];
            items[firstIndex] = items[secondIndex];
            items[secondIndex] = oldField;

            items[firstIndex].RefreshModel();
            items[secondIndex].RefreshModel();

            InvalidateModel();
        }

        public void InvalidateModel()
        {
        }

        /// <summary>
        /// Renumbers items by list position: with three items the indexes are 0, 1 and 2, only the
        /// first is IsFirst and only the third IsLast.
        /// </summary>
        private void UpdateFieldsProperties()
        {
            for (int i = 0; i < items.Count; i++)
            {
                ChartFieldModel item = items[i];

                item.Index = i;
                item.IsFirst = item.Index == 0;
                item.IsLast = i == items.Count - 1;

                item.RefreshModel();
            }
        }

        public void RemoveChartField(ChartFieldModel field)
        {
            Remove(field);
        }

        public void MoveChartFieldUp(ChartFieldModel field)
        {
            int fieldIndex = IndexOf(field);

            // Excludes both the first item (0) and a missing one (-1); index 2 swaps with 1.
            if (fieldIndex > 0)
            {
                int prevFieldIndex = fieldIndex - 1;
                SwitchFields(fieldIndex, prevFieldIndex);
            }
        }

        public void MoveChartFieldDown(ChartFieldModel field)
        {
            int fieldIndex = IndexOf(field);

            // A missing or last item leaves the list unchanged; index 0 of three swaps with 1.
            if (fieldIndex > -1 && fieldIndex < items.Count - 1)
            {
                int nextFieldIndex = fieldIndex + 1;
                SwitchFields(fieldIndex, nextFieldIndex);
            }
        }
    }
}
