/*
 * Extends the rich text editor with merge data fields. When HTML is loaded, each input element
 * with a name attribute becomes a DataFieldUIElement whose FieldKey is that name. When HTML is
 * written back, each field becomes an input element again. Clicking a field selects it and opens a
 * small menu to delete it or pick another field. The data picker layer is created on first use,
 * shares the DataModelRoot model, and reports the chosen name through InsertOrUpdateField, which
 * either renames the field held in the picker's Tag or inserts a new field at the caret.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using C1.Silverlight.RichTextBox;
using C1.Silverlight.RichTextBox.Documents;
using Decisions.Silverlight.UI.Controls.RichText.Internal;
using Decisions.Silverlight.UI.Controls.RichText.MergeEditor;

namespace Decisions.Silverlight.UI.Controls.RichText
{
    public sealed class MergeRichTextEditor : RichTextEditor
    {
        /// <summary>
        /// Backing field for DataModelRoot. It stays null until a model is assigned, and is handed
        /// to the picker whenever the picker is created.
        /// </summary>
        MergeEditorDataNodeModel dataModelRoot = null;

        public MergeRichTextEditor()
        {
            // The three filter handlers form the HTML round trip for data fields. The mouse
            // handler is added with handledEventsToo set to true, so it still receives clicks the
            // rich text box has already marked handled.
            this.rte.HtmlFilter.ConvertingHtmlNode += new EventHandler<ConvertingHtmlNodeEventArgs>(OnHtmlFilterConvertingHtmlNode);
            this.rte.HtmlFilter.ConvertingTextElement += new EventHandler<ConvertingTextElementEventArgs>(OnHtmlFilterConvertingTextElement);
            this.rte.HtmlFilter.ConvertedTextElement += new EventHandler<ConvertedTextElementEventArgs>(OnHtmlFilterConvertedTextElement);
            this.rte.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnMouseButtonUp), true);
        }

        // stick data fields in place of input fields
        void OnHtmlFilterConvertingHtmlNode(object sender, ConvertingHtmlNodeEventArgs e)
        {
            C1HtmlElement node = e.HtmlNode as C1HtmlElement;
            // Only input elements become fields; an input without a name attribute falls through
            // to the filter's default conversion.
            if (node != null && node.Name == "input")
            {
                if (node.Attributes.ContainsKey("name"))
                {
                    var dataField = new DataFieldUIElement();
                    dataField.FieldKey = node.Attributes["name"];
                    if (e.Parent is C1Span)
                    {
                        e.Parent.Children.Add(dataField);
                        // Marking the event handled stops the filter from also converting the
                        // input node itself.
                        e.Handled = true;
                    }
                    else
                    {
                        // E.HtmlNode.Name == "input" &&  -> e.Parent is "P" or "Div"
                        // data field cannot be the only element in a "P" or "Div"
                        // wrapping the data field in a "Span"
                        var span = new C1Span { IsEditable = false, Cursor = Cursors.Arrow };
                        // The wrapper span is read-only with an arrow cursor, matching the span
                        // InsertField builds, so a field loaded from HTML behaves like one
                        // inserted from the picker.
                        span.Inlines.Add(dataField);
                        e.Parent.Children.Add(span);
                        e.Handled = true;
                    }
                }
            }
        }
        void OnHtmlFilterConvertingTextElement(object sender, ConvertingTextElementEventArgs e)
        {
            if (e.TextElement is DataFieldUIElement)
            {
                DataFieldUIElement field = e.TextElement as DataFieldUIElement;
                // Only a field with no style keys is written as a bare input element. A styled
                // field is left to the default conversion, and OnHtmlFilterConvertedTextElement
                // then replaces the content of the elements it produced with an input.
                if (field.Style.Keys.Count == 0)
                {
                    C1HtmlElement node = new C1HtmlElement("input");
                    node.Attributes.Add("name", ((DataFieldUIElement)e.TextElement).FieldKey);
                    e.Parent.Add(node);
                    e.Handled = true;
                }
            }
        }
        void OnHtmlFilterConvertedTextElement(object sender, ConvertedTextElementEventArgs e)
        {
            // NOT SURE WHY THIS NEEDS TO HAPPEN, BUT OTHERWISE THERE ARE EXTRA SPANS
            List<C1TextElement> elementsToRemove = new List<C1TextElement>();
            // Empty spans are collected first and removed afterwards, because removing inside this
            // index loop would shift the indexes and skip the next child. A span holding a field
            // or text is kept.
            for (int i = 0; i < e.TextElement.Children.Count; i++)
            {
                if (e.TextElement.Children[i] is C1Span && e.TextElement.Children[i].Children.Count == 0)
                    elementsToRemove.Add(e.TextElement.Children[i]);
            }
            // IsParsing is raised only for the duration of the removals.
            this.IsParsing = true;
            foreach (C1TextElement element in elementsToRemove)
                e.TextElement.Children.Remove(element);
            this.IsParsing = false;
            if (e.TextElement is DataFieldUIElement)
            {
                // For a styled field, each produced element keeps its own tag and attributes but
                // loses all children. The children are copied to an array first so removing them
                // does not disturb the enumeration, and a single input named by FieldKey becomes
                // the only content.
                foreach (C1HtmlNode node in e.HtmlNodes)
                {
                    if (node is C1HtmlElement)
                    {
                        foreach (C1HtmlNode child in ((C1HtmlElement)node).Children.ToArray())
                            ((C1HtmlElement)node).Remove(child);
                        C1HtmlElement input = new C1HtmlElement("input");
                        input.Attributes.Add("name", ((DataFieldUIElement)e.TextElement).FieldKey);
                        ((C1HtmlElement)node).Add(input);
                    }
                }
            }
        }


        /// <summary>
        /// called when the user clicks in the editor area
        /// </summary>
        void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            var point = this.rte.ViewManager.GetPointFromMouseEvent(this.rte, e);
            var element = this.rte.ViewManager.GetElementFromPoint(point);
            // Clicks on anything other than a data field are left unhandled, so normal caret
            // placement and selection carry on.
            if (element is DataFieldUIElement)
            {
                // select the data field
                var range = element.ContentRange;
                range.TrimRuns();
                // The trimmed range becomes the selection, and Selection.End is what
                // ShowContextMenu and SelectDataField use to place their popups.
                this.rte.Selection = range;

                // popup the context menu
                var ancestor = element.Parent;
                // Climbs to the enclosing paragraph, or stops at the document root if there is
                // none.
                while (!ancestor.IsRoot && !(ancestor is C1Paragraph))
                {
                    ancestor = ancestor.Parent;
                }
                // The menu is raised by half the tallest line in that paragraph. For example, a
                // tallest child with LineHeight 1.2 and FontSize 20 gives 24, so the menu moves up
                // by 12.
                double offsetY = GetMaxHeight(ancestor)/2;
                this.ShowContextMenu(this.rte, (DataFieldUIElement)element, -offsetY);
                e.Handled = true;

                return;
            }
            e.Handled = false;
        }
        /// <summary>
        /// Recursively returns the largest LineHeight times FontSize over all descendants of
        /// element, but not the element itself. An element with no children gives 0.
        /// </summary>
        double GetMaxHeight(C1TextElement element)
        {
            double height = 0;
            foreach (C1TextElement child in element.Children)
            {
                height = Math.Max(child.LineHeight * child.FontSize, height);
                if (child.Children.Count > 0)
                {
                    height = Math.Max(GetMaxHeight(child), height);
                }
            }
            return height;
        }
        public void ShowContextMenu(C1RichTextBox editor, DataFieldUIElement dataFieldUI, double offsetY)
        {
            // Delete removes whatever is currently selected, which after a click on a field is
            // that field's range.
            var deleteItem = new ContextMenuItem("Delete", string.Empty, item => editor.Selection.Delete() , false)
                {
                    Disabled = (Parent == null),
                };
            var selectFieldItem = new ContextMenuItem("Select Data Field", string.Empty, SelectDataField, false);
            // The field travels in the item's Tag so SelectDataField knows which field to
            // retarget.
            selectFieldItem.Tag = dataFieldUI;
            var selectionEndRect = editor.ViewManager.GetRectFromPosition(editor.Selection.End);
            // The selection-end rectangle is in document coordinates. Subtracting the scroll
            // offsets and then adding the padding gives a point relative to the editor control.
            Point point = new Point(selectionEndRect.X - editor.HorizontalOffset, selectionEndRect.Bottom - editor.VerticalOffset + offsetY);
            point.X += editor.Padding.Left;
            point.Y += editor.Padding.Top;

            var dropDownMenu = new ContextMenuView(new[] { deleteItem, selectFieldItem });
            dropDownMenu.AutoCloseMenu = dropDownMenu.AutoHideMenu = true;
            dropDownMenu.Highlighted = true;
            dropDownMenu.HasIcons = true;
            dropDownMenu.StickTo = new GlobalPoint(editor, point);
            {
                var localPoint = editor.GetPositionFromPoint(point);
                // goLeft is true when the document position under the menu point comes before the
                // selection start. The menu then aligns right with a right connector; otherwise it
                // aligns left with a left connector.
                bool goLeft = (localPoint.LogicalDirection == LogicalDirection.Forward && localPoint < editor.Selection.Start)
                    || (localPoint.LogicalDirection == LogicalDirection.Backward && localPoint < editor.Selection.Start);
                if (goLeft)
                {
                    dropDownMenu.HorizontalAlignment = HorizontalAlignment.Right;
                    dropDownMenu.VerticalAlignment = VerticalAlignment.Center;
                    dropDownMenu.HasRightConnector = true;
                }
                else
                {
                    dropDownMenu.HorizontalAlignment = HorizontalAlignment.Left;
                    dropDownMenu.VerticalAlignment = VerticalAlignment.Center;
                    dropDownMenu.HasLeftConnector = true;
                }
            }
            dropDownMenu.Show();
        }

        void SelectDataField(ContextMenuItem item)
        {
            if (item == null)
                return;
            if (item.Tag == null)
                return;
            var dataFieldUI = item.Tag as DataFieldUIElement;
            if (dataFieldUI == null)
                return;
            // The picker is placed at the selection end, converted to the visible area by
            // subtracting the scroll offsets.
            Rect viewRect = this.rte.ViewManager.GetRectFromPosition(this.rte.Selection.End);
            viewRect.Y -= this.rte.VerticalOffset;
            viewRect.X -= this.rte.HorizontalOffset;
            var dataPicker = GetDataPicker();
            // Storing the field in the picker's Tag makes the next DataFieldSelected rename this
            // field instead of inserting a new one.
            dataPicker.Tag = dataFieldUI;
            this.dataPicker.Show(this.rte, viewRect);
        }

        internal MergeEditorDataNodeModel DataModelRoot
        {
            get { return dataModelRoot; }
            set
            {
                // Assigning the same instance again does nothing. A picker that already exists
                // gets the new model now, and one created later picks it up in GetDataPicker, so
                // the two can happen in either order.
                if (dataModelRoot == value)
                    return;
                dataModelRoot = value;
                if ( this.dataPicker != null)
                    this.dataPicker.SetDataModel(dataModelRoot);
            }
        }

        MergeDataPickerLayer dataPicker = null;
        /// <summary>
        /// Creates the picker on first use, gives it the current model and subscribes
        /// InsertOrUpdateField once; later calls return the same instance.
        /// </summary>
        MergeDataPickerLayer GetDataPicker()
        {
            if (this.dataPicker == null)
            {
                this.dataPicker = new MergeDataPickerLayer();
                this.dataPicker.SetDataModel(this.DataModelRoot);
                this.dataPicker.DataFieldSelected += InsertOrUpdateField;

            }
            return this.dataPicker;
        }

        internal void InsertOrUpdateField(string fieldName)
        {
            // if the selected menu item was a data field, update that data field
            if (this.dataPicker != null && this.dataPicker.Tag is DataFieldUIElement)
            {
                var dataFieldUI = (DataFieldUIElement)this.dataPicker.Tag;
                dataFieldUI.FieldKey = fieldName;
                // Clearing Tag means the next picked name is inserted as a new field, unless a
                // field is stored in Tag again.
                this.dataPicker.Tag = null;
            }
            else
            {
                this.InsertField(fieldName);
            }
        }
        internal void InsertField(string fieldName)
        {
            var dataField = new DataFieldUIElement() { FieldKey = fieldName };
            var span = new C1Span { IsEditable = false, Cursor = Cursors.Arrow };
            span.Inlines.Add(dataField);
            // Grouping makes the insertion and the new selection a single undo step.
            using (new DocumentHistoryGroup(this.rte.DocumentHistory))
            {
                // The span goes in at the caret position closest to the selection start, and the
                // new field then becomes the selection.
                this.rte.Selection.Start.ClosestCaret.InsertInline(span);
                this.rte.Selection = span.ContentRange;
            }
        }

        internal void SelectNewField(DataFieldElement field)
        {
            var dataPicker = this.GetDataPicker();
            dataPicker.Tag = field;
            this.dataPicker.Show(field);
        }

        internal void DeleteInline(C1Inline inline)
        {
            // A null inline is ignored; otherwise its whole content range is deleted.
            if (inline == null)
                return;
            inline.ContentRange.Delete();
        }
    }
}
