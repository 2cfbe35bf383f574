/*
 * Holds one column name, stored unchanged by the constructor and publicly writable afterwards.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace PDFCreator {
    public class Column {
        public string name;

        /// <summary>
        /// No check is made, so null or empty names are kept as given.
        /// </summary>
        public Column(string name) {
            this.name = name;
        }
    }
}
