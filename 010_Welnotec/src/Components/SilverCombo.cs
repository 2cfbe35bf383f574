/*
 * Configures a combo box control whose list comes from one of three sources chosen by the string
 * ListInputSource: Static, DataName or Flow. GetListInputSource supplies the choices through
 * InputTypeList. Items, InputDataName, FlowId, FlowOutputDataName, FlowInputData and DisplayField
 * are declared or overridden here so each can be tied to its source. StaticListItems is not stored
 * on its own but derived from ListInputSource. Read maps a stored DataName value onto
 * SelectedItemDataName after the base has loaded.
 */
namespace Welnotec.Components
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.ServiceLayer;
    using TorveNor.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.ConfigurationStorage;

    public sealed class SilverCombo : ListBase<object>
    {
        /// <summary>
        /// Kept only as an alias: both accessors forward to SelectedItemDataName, so the two names
        /// always hold the same value.
        /// </summary>
        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string DataName
        {
            get { return SelectedItemDataName; }
            set { SelectedItemDataName = value; }
        }
		private string listInputSource;


        /// <summary>
        /// Runs the base load first, then overwrites SelectedItemDataName with the stream's
        /// DataName entry when one is present. A stream without that key keeps whatever the base
        /// loaded.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("DataName"))
            {
                SelectedItemDataName = stream.GetValue<string>("DataName");
            }
        }

        [PropertyHidden]
        public override bool ShowDisplayMember
        {
            // Returns false for a static list. It also returns false when Type is a native type
            // with both names set that resolves to a value type or string, such as int. Any other
            // type, including one whose names are empty, shows the display member.
            get
            {
                if (this.ListInputSource == "Static")
                    return false;

                if (Type is TorveNor.Design.Flow.Mapping.DecisionsNativeType dType
                    && !String.IsNullOrEmpty(dType.SilverlightAssemblyQualifiedName) && !String.IsNullOrEmpty(dType.FullName))
                {
                    System.Type nativeType = dType.ToNativeType();
                    if (nativeType.IsValueType || nativeType == typeof(string))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        [PropertyClassification(2, "List Input Source", new string[] { "Input Data" })]
        [WritableValue]
        [SelectStringEditor("InputTypeList", SelectStringEditorType.DropDown, true)]
        public string ListInputSource
        {
            get => listInputSource;
            // StaticListItems reads ListInputSource directly, which is why its name is passed to
            // ChangeProperty together with this property.
            set => this.ChangeProperty(ref listInputSource, value, nameof(ListInputSource), nameof(StaticListItems), nameof(StaticDefaultItem));
        }


        private SilverComboInputData[] flowInputData = null;

        [PropertyClassification(4, "Flow Input Data", new string[] { "Input Data" })]
        [WritableValue]
        [ArrayTypeEditor(true, true, false, true)]
        [PropertyHiddenByValue(nameof(ListInputSource), "Flow", false)]
        public SilverComboInputData[] FlowInputData
        {
            // A null backing array is returned as an empty array, so callers can enumerate without
            // a null check; the setter still stores null as given.
            get => flowInputData ?? new SilverComboInputData[] { };
            set
            {
                flowInputData = value;
                OnPropertyChanged(nameof(FlowInputData));
            }
        }



        #region ListInputSource

        [PropertyHidden]
        public string[] InputTypeList => GetListInputSource();

        private string flowOutputDataName;
        [PropertyClassification(2, "Flow Output DataName", new string[] { "Input Data" })]
        [PropertyHiddenByValue(nameof(ListInputSource), "Flow", false)]
        [WritableValue]
        public string FlowOutputDataName
        {
            get => flowOutputDataName;
            set => this.ChangeProperty(ref flowOutputDataName, value, nameof(FlowOutputDataName));
        }

        private string flowId;
        [PropertyClassification(3, "Flow ID", new string[] { "Input Data" })]
        [PropertyHiddenByValue(nameof(ListInputSource), "Flow", false)]
        [WritableValue]
        [EntityPickerEditor(new Type[] { typeof(TorveNor.ServiceLayer.Services.ConfigurationStorage.ElementRegistration) }, "Pick Flow", false, false, false)]
        public string FlowId
        {
            get => flowId;
            set => this.ChangeProperty(ref flowId, value, nameof(FlowId));
        }

        /// <summary>
        /// With HideStaticListItems set, Static is left out and only DataName and Flow are offered;
        /// otherwise all three are returned in the order Static, DataName, Flow.
        /// </summary>
        private string[] GetListInputSource()
        {
            List<string> lst = new List<string>();
            if (HideStaticListItems)
            {
                lst.Add(ListInputTypeSource.DataName.ToString());
                lst.Add(ListInputTypeSource.Flow.ToString());
            }
            else
            {
                lst.Add(ListInputTypeSource.Static.ToString());
                lst.Add(ListInputTypeSource.DataName.ToString());
                lst.Add(ListInputTypeSource.Flow.ToString());
            }

            return lst.ToArray();
        }



        #endregion

        #region Unshadowings

        [PropertyHiddenByValue(nameof(ListInputSource), "Static", false)]
        [WritableValue]
        [PropertyClassification(3, "List Items", new string[] { "Input Data" })]
        public override string[] Items
        {
            get => base.Items;
            set => base.Items = value;
        }

        [PropertyHiddenByValue(nameof(ListInputSource), "DataName", false)]
        [WritableValue]
        [PropertyClassification(0, "List Items DataName", new string[] { "Input Data" })]
        public override string InputDataName
        {
            get => base.InputDataName;
            set => base.InputDataName = value;
        }

        [PropertyHiddenByValue(nameof(ShowDisplayMember), false, true)]
        [PropertyHiddenByValue(nameof(ListInputSource), "Static", true)]
        [WritableValue]
        [SelectStringEditor("Fields", SelectStringEditorType.DropDown, true)]
        [PropertyClassification(1, "Display Field", new string[] { "Input Data" })]
        public override string DisplayField
        {
            get => base.DisplayField;
            set => base.DisplayField = value;
        }

        [PropertyHidden]
        public override bool StaticListItems
        {
            // nameof yields "Static", the same literal that ShowDisplayMember and the visibility
            // attributes test for.
            get => this.ListInputSource == nameof(ListInputTypeSource.Static);
            set
            {
                if (value)
                    this.ListInputSource = ListInputTypeSource.Static.ToString();
            }
        }

        [PropertyHidden]
        public override bool SupportsValidationRules => true;
        #endregion
    }
}
