using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.Rendering;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PDFCreator {
    public class Column {
        public string name;

        /// <summary>
        /// Stores the title as given; null or empty is not rejected.
        /// </summary>
        public Column(string name) {
            this.name = name;
        }
    }
}
