/*
 * Implements a form container that places children at absolute left and top coordinates. Each
 * child's position is saved under "<prefix>_left" and "<prefix>_top". During a read, BeforeRead
 * clears Children and subscribes to a private event that ReadChildInfo raises for each rebuilt
 * child, and ReadComplete unsubscribes. BeforeWrite hands Children to the base class, which does
 * the saving. Export turns the children into a pixel-positioned export canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics.CodeAnalysis;

using Decisions.Decisions.Components.Silverlight.UI.JSONSchemas;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Utilities;
using Welnotec.Designers.Forms.Containers;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;


namespace Welnotec.Designers.Forms.Containers
{
    public class SilverCanvas : SilverContainerBase,
        TorveNor.Design.ConfigurationStorage.IBeforeRead,
        TorveNor.Design.ConfigurationStorage.IReadComplete,
        TorveNor.Design.ConfigurationStorage.IBeforeWrite,
        IFormContainer,
        IPrintExport
    {
        /// <summary>
        /// Only SilverCanvasChildInfo entries get coordinates. For example, prefix "c0" writes
        /// "c0_left" and "c0_top".
        /// </summary>
        protected override void SaveChildInfo(TorveNor.Design.ConfigurationStorage.WriteStream stream, SilverContainerChildInfo child, string prefix)
        {
            base.SaveChildInfo(stream, child, prefix);
            SilverCanvasChildInfo canvasChild = child as SilverCanvasChildInfo;
            if (canvasChild == null)
                return;

            stream.Add(string.Format("{0}_left", prefix), canvasChild.Left);
            stream.Add(string.Format("{0}_top", prefix), canvasChild.Top);
        }

        /// <summary>
        /// Has a handler only between BeforeRead and ReadComplete. Outside that window,
        /// ReadChildInfo builds the child info and discards it.
        /// </summary>
        event Action<SilverCanvasChildInfo> ChildRead;

        protected override void ReadChildInfo(TorveNor.Design.ConfigurationStorage.ReadStream stream, object child, string prefix)
        {
            base.ReadChildInfo(stream, child, prefix);
            double left = stream.GetValue<double>(string.Format("{0}_left", prefix));
            double top = stream.GetValue<double>(string.Format("{0}_top", prefix));
            SilverCanvasChildInfo childInfo = new SilverCanvasChildInfo(child, left, top);
            if (ChildRead != null)
                ChildRead(childInfo);
        }

        public List<SilverCanvasChildInfo> Children { get; private set; }

        public SilverCanvas()
        {
            this.Children = new List<SilverCanvasChildInfo>();
        }

        #region IBeforeRead Members

        public void BeforeRead()
        {
            this.Children.Clear();
            // Must run before the child entries are read, or the rebuilt children are not
            // collected into the list.
            ChildRead += OnChildRead;
        }

        private void OnChildRead(SilverCanvasChildInfo obj)
        {
            this.Children.Add(obj);
        }

        #endregion

        #region IReadComplete Members

        public void ReadComplete()
        {
            ChildRead -= OnChildRead;
        }

        #endregion

        // The base class writes ChildrenInfo, so it takes the live children before each write.
        public void BeforeWrite()
        {
            // Copies into a new array, so later changes to Children do not reach that array.
            ChildrenInfo = Children.ToArray();
        }

        /// <summary>
        /// Children that are not IFormComponent are left out of this view.
        /// </summary>
        IFormComponent[] IFormContainer.Children
        {
            get
            {
                IEnumerable<Object> r = Children.Select(x => x.Child);
                return r.OfType<IFormComponent>().ToArray();
            }
        }

        public ExportElement Export(PrintExportContext context)
        {
            List<Tuple<IFormComponent, System.Drawing.RectangleF>> childrenToExport = new List<Tuple<IFormComponent, System.Drawing.RectangleF>>();
            this.FillChildrenForExporting(childrenToExport);

            List<ExportLayoutCanvasChild> exportChildren = new List<ExportLayoutCanvasChild>();

            foreach (Tuple<IFormComponent, System.Drawing.RectangleF> content in childrenToExport)
            {
                ExportElement exportElem = null;
                // Children that do not implement IPrintExport, or whose export returns null, are
                // skipped, so the exported canvas can have fewer children than the form.
                if (content.Item1 is IPrintExport)
                    exportElem = ((IPrintExport)content.Item1).Export(context);

                if (exportElem == null)
                    continue;

                // The size comes from the component's requested size and replaces whatever size
                // the child export set.
                exportElem.Width = new ExportDimension(ExportDimensionType.Pixels, content.Item2.Width);
                exportElem.Height = new ExportDimension(ExportDimensionType.Pixels, content.Item2.Height);
                exportChildren.Add(new ExportLayoutCanvasChild()
                {
                    Content = exportElem,
                    Left = (int)Math.Round(content.Item2.Left),
                    Top = (int)Math.Round(content.Item2.Top)
                });
            }

            ExportLayoutCanvas canvas = new ExportLayoutCanvas();
            canvas.Children = exportChildren.ToArray();
            // The canvas uses its own requested size, not the extent of its children.
            canvas.Width = new ExportDimension(ExportDimensionType.Pixels, this.RequestedWidth);
            canvas.Height = new ExportDimension(ExportDimensionType.Pixels, this.RequestedHeight);

            return canvas;
        }

        private void FillChildrenForExporting(List<Tuple<IFormComponent, System.Drawing.RectangleF>> output)
        {
            foreach (SilverCanvasChildInfo child in this.Children)
            {
                // Null entries and children that are not form components get no rectangle. The
                // coordinates are narrowed from double to float.
                if (child == null || child.Child == null || !(child.Child is IFormComponent))
                    continue;

                output.Add(new Tuple<IFormComponent, System.Drawing.RectangleF>((IFormComponent) child.Child,
                        new System.Drawing.RectangleF((float) child.Left, (float) child.Top, 
                            (float) ((IFormComponent) child.Child).RequestedWidth, (float) ((IFormComponent) child.Child).RequestedHeight)));
            }
        }
    }
}
