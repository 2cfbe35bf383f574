/*
 * Tree selection modes: none, single, or two kinds of multiple selection.
 */
using System;
using Decisions.Silverlight.UI.Tree;

namespace Decisions.Silverlight.UI.Controls.Timber
{
    public enum SilverTreeSelectionMode
    {
        None,
        Single,
        MultipleImperative,
        MultipleDeclarative
    }
}
