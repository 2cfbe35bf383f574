using System;
using TorveNor.Utilities;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public static class EditorFactory
    {
        /// <summary>The editor type a property node names (full or assembly-qualified name), or null when none is loaded.</summary>
        public static Type GetEditorType(string editorClassName) => TypeUtilities.FindTypeByFullName(editorClassName, true);
    }
}
