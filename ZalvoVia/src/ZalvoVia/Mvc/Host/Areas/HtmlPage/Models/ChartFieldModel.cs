/*
 * Wraps one sub-calculation field of a chart for editing and links it to the owning
 * ChartFieldsModel. Changing colour or selection raises change notifications and asks the owner to
 * invalidate. IsFirst and IsLast report true whenever the owner is in single-field mode. Equality
 * and hashing use field name, output name and calculation type, which the owner's Contains check
 * in AvailableFields relies on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorveNor.Design.Report.SubcalcFields;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class ChartFieldModel : SubCalcFieldDefinition
    {
        private ChartFieldsModel model;
        private int index;
        private bool isFirst;
        private bool isLast;

        /// <summary>
        /// Leaves model null; members that read Model need the two-argument constructor.
        /// </summary>
        public ChartFieldModel()
        {
        }

        /// <summary>
        /// Copies four values from the definition; index stays 0 until the owner renumbers items.
        /// </summary>
        public ChartFieldModel(ChartFieldsModel model, SubCalcFieldDefinition field)
        {
            this.model = model;
            FieldName = field.FieldName;
            TypeOfCalc = field.TypeOfCalc;
            OutputName = field.OutputName;
            Color = field.Color;
        }

        public DesignerColor DesignerColor
        {
            get { return Color; }
            set { Color = value; RefreshModel(true); }
        }

        public int Index
        {
            get { return index; }
            set
            {
                if (index == value) return;
                index = value;
            }
        }

        /// <summary>
        /// One-based: index 2 gives position 3.
        /// </summary>
        public int Position
        {
            get { return index + 1; }
        }

        public bool IsLast 
        { 
            get
            {
                return Model.UseMultipleFields ? isLast : true;
            }
            set
            {
                isLast = value;
                OnPropertyChanged("IsLast"); 
            } 
        }

        public bool IsFirst
        {
            get
            {
                return Model.UseMultipleFields ? isFirst : true;
            }
            set
            {
                isFirst = value;
                OnPropertyChanged("IsFirst");
            }
        }

        /// <summary>
        /// The getter returns the item itself. The setter copies name, output and calculation type
        /// from the chosen field, but not its colour, then refreshes even when the value is not a
        /// ChartFieldModel.
        /// </summary>
        public object SelectedItem
        {
            get { return this; }
            set
            {
                ChartFieldModel fieldModel = value as ChartFieldModel;
                if (fieldModel != null)
                {
                    FieldName = fieldModel.FieldName;
                    OutputName = fieldModel.OutputName;
                    TypeOfCalc = fieldModel.TypeOfCalc;
                }

                RefreshModel(true);
            }
        }

        public ChartFieldsModel Model
        {
            get { return model; }
        }

        /// <summary>
        /// Puts this item first, ahead of the owner's unused definitions, so the current choice
        /// stays in the list even though the owner excludes fields already in use.
        /// </summary>
        public IEnumerable<ChartFieldModel> AvailableFields
        {
            get
            {
                List<ChartFieldModel> fields = new List<ChartFieldModel>();
                fields.Add(this);
                fields.AddRange(model.AvailableFields);
                return fields;
            }
        }

        /// <summary>
        /// Raises notifications for the bound properties; the owner is invalidated only when asked.
        /// </summary>
        internal void RefreshModel(bool invalidateModel = false)
        {
            //remove/add item, the way to sync UI with a modified model
            OnPropertyChanged("AvailableFields");
            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("DesignerColor");

            if (invalidateModel)
                Model.InvalidateModel();
        }

        public override int GetHashCode()
        {
            // XOR of the same three values Equals compares, so items equal by Equals share a hash.
            return (FieldName ?? String.Empty).GetHashCode() ^ (OutputName ?? String.Empty).GetHashCode() ^ TypeOfCalc.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Requires the exact runtime type, so a plain SubCalcFieldDefinition never equals a
            // ChartFieldModel; Color is not compared.
            if (obj == null || GetType() != obj.GetType()) return false;
            SubCalcFieldDefinition other = (SubCalcFieldDefinition) obj;

            return FieldName == other.FieldName && OutputName == other.OutputName && TypeOfCalc == other.TypeOfCalc;
        }
    }
}
