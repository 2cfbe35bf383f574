/*
 * Radio button list whose GetValue turns the current selection into key/value tuples. In
 * single-select mode it treats ValueObject as an index into ControlData; otherwise it returns
 * SelectedItems in their Items order. Read maps a stored DataName value onto SelectedItemDataName,
 * and the class carries border and label display settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;

using TorveNor;
using TorveNor.Data;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service;
using TorveNor.Design.Form;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Utilities;

using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.Attributes;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public sealed class SilverRadioButtonList : ListBase<object>
    {
        #region ListBaseMembers

        /// <summary>
        /// In single-select mode, parse failure of the value gives an empty result, not an exception.
        /// </summary>
        public override Tuple<string, object>[] GetValue()
        {
            bool isSingleSelect = this.IsSingleSelect;
            int selIndex = 0;

            try
            {
                // In multi-select mode a conversion failure is ignored, since selIndex is only
                // used in single-select mode.
                selIndex = Convert.ToInt32(this.ValueObject);
            }
            catch ( Exception )
            {
                if ( isSingleSelect )
                    return new Tuple<string, object>[0];
            }

            if ( isSingleSelect )
            {
                // ControlData must be a List of string/object tuples, and selIndex must fall
                // within its range. A null entry at that index yields an empty result.
                Tuple<string, object> returnSingle = ((List<Tuple<string, object>>)this.ControlData)[selIndex];

                if ( returnSingle == null )
                    return new Tuple<string, object>[0];
                else
                    return new Tuple<string, object>[] { returnSingle };
            }
            else
            {
                // Each selected item is sorted by the position of its key in Items. Example: Items
                // keys [x,y,z] and selected [z,x] give [x,z]. A key absent from Items gets index
                // -1 and sorts first.
                List<string> keys = this.Items.OfType<Tuple<string, object>>().Select(t => t.Item1).ToList();
                return this.SelectedItems.OfType<Tuple<string, object>>().OrderBy(t => keys.IndexOf(t.Item1)).ToArray();
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// The border is on by default.
        /// </summary>
        private bool isBorderNeeded = true;
        private LabelAttributes labelAttributes;

        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Runs after base.Read, so a stored DataName value overrides any SelectedItemDataName
            // already set.
            if ( stream.ContainsValue("DataName") )
                this.SelectedItemDataName = stream.GetValue<string>("DataName");
        }

        /// <summary>
        /// Forwards both ways to SelectedItemDataName and holds no state of its own.
        /// </summary>
        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string DataName
        {
            get { return this.SelectedItemDataName; }
            set { this.SelectedItemDataName = value; }
        }

        [WritableValue]
        [PropertyClassification(1, "Border", new[] { "Common" })]
        public bool IsBorderNeeded
        {
            get { return this.isBorderNeeded; }
            set
            {
                this.isBorderNeeded = value;
                this.OnPropertyChanged("IsBorderNeeded");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }
        #endregion
    }
}
