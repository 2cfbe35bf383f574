using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Controls
{
    /// <summary>One entry of a context menu: its text, the action run when it is clicked and its sub items.</summary>
    public class ContextMenuItem : IDisposable
    {
        public ContextMenuItem()
        {
            Items = new List<ContextMenuItem>();
        }

        public ContextMenuItem(string text, Action<ContextMenuItem> clicked)
            : this(text, null, clicked, false)
        {
        }

        public ContextMenuItem(string text, string description, Action<ContextMenuItem> clicked, bool isSecondary)
            : this()
        {
            Text = text;
            Description = description;
            Clicked = clicked;
            IsSecondary = isSecondary;
        }

        public string Text { get; set; }

        public string Description { get; set; }

        public Action<ContextMenuItem> Clicked { get; set; }

        /// <summary>Secondary items are shown in the menu's second panel.</summary>
        public bool IsSecondary { get; set; }

        public bool Disabled { get; set; }

        public object Tag { get; set; }

        public List<ContextMenuItem> Items { get; private set; }

        public void InvokeClicked()
        {
            if (Clicked != null)
                Clicked(this);
        }

        public void Dispose()
        {
            Clicked = null;
            Tag = null;
        }
    }
}
