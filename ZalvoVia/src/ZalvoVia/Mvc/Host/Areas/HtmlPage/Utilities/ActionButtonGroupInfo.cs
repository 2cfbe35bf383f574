/*
 * Holds a labelled group of action buttons with a random id per instance. When the group's display
 * type override is set, it replaces each button's own display type in the primary check.
 */
using System;
using System.Linq;
using TorveNor.ServiceLayer.Actions;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    public sealed class ActionButtonGroupInfo
    {
        public string Id { get; private set; }

        public string Label { get; private set; }

        public ActionButtonInfo[] Buttons { get; private set; }

        public int SortOrder { get; set; }

        public bool hasContextmenu
        {
            get
            {
                return Buttons != null && Buttons.Count() > 1;
            }
        }

        public ActionDisplayType? DisplayTypeOverride { get; private set; }

        public ActionButtonGroupInfo(string label, ActionButtonInfo[] buttons, ActionDisplayType? displayTypeOverride = null)
        {
            Label = label;
            Buttons = buttons;
            DisplayTypeOverride = displayTypeOverride;
            Id = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// True only when every button resolves to Button, using the group override before the
        /// button's own type; an empty array also yields true.
        /// </summary>
        public bool IsPrimary => Buttons.All(a => (DisplayTypeOverride ?? a.DisplayType) == ActionDisplayType.Button);
    }
}
