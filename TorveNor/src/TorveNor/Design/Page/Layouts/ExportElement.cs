using System;
using System.Linq;
using System.Runtime.Serialization;

namespace TorveNor.Design.Page.Layouts
{
    /// <summary>One element of a print layout tree, sized by Width and Height.</summary>
    [KnownType("GetKnownTypes")]
    public abstract class ExportElement
    {
        public ExportDimension Width { get; set; }
        public ExportDimension Height { get; set; }

        /// <summary>The kinds of elements a layout sent to the print export service may hold.</summary>
        public static Type[] GetKnownTypes()
        {
            return typeof(ExportElement).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ExportElement))).ToArray();
        }
    }
}
