/*
 * Declares a property-editor attribute that names the controls checklist editor type and passes
 * that editor a single setting, showOnlyDataProviders, which starts true. GetEditorData builds a
 * fresh dictionary holding only that setting on each call, ignoring the target and member.
 */
using System;
using System.Collections.Generic;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Forms
{
    public sealed class FormRuleControlsChecklistEditorAttribute : PropertyEditorDataProviderAttribute
    {
        public bool ShowOnlyDataProviders
        {
            get;
            set;
        }
        public FormRuleControlsChecklistEditorAttribute() : base("Decisions.Silverlight.UI.Forms.FormRuleControlsChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
        {
            this.ShowOnlyDataProviders = true;
        }
        /// <summary>
        /// The key "showOnlyDataProviders" is the only entry and is written in camel case.
        /// </summary>
        public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary["showOnlyDataProviders"] = this.ShowOnlyDataProviders;
            return dictionary;
        }
    }
}
