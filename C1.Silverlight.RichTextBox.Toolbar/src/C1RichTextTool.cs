/*
 * Connects toolbar tools to a C1RichTextBox. Each tool registers a RichTextBox dependency property
 * through RegisterProperty and binds it through Initialize. Whenever that property changes, the
 * callback unhooks the previous editor's text, selection, document and view-mode events and hooks
 * the new editor's. Each of those events only calls the tool's IUpdateableTool.Update. The handler
 * delegates live in private attached properties on each tool, so the static class keeps no
 * per-tool state of its own.
 */
using System;
using System.Windows;
using System.Windows.Data;
using C1.Silverlight.RichTextBox;

namespace C1.Silverlight.RichTextBox
{
  public static class C1RichTextTool
  {
    /// <summary>
    /// Attached slots that hold the exact delegate each tool subscribed with. The next change reads
    /// them back to unsubscribe, because the lambdas cannot be recovered any other way.
    /// </summary>
    private static DependencyProperty TextChangedHandlerProperty = DependencyProperty.RegisterAttached("TextChangedHandler", typeof (EventHandler<C1TextChangedEventArgs>), typeof (C1RichTextTool), new PropertyMetadata(null));
    private static DependencyProperty SelectionChangedHandlerProperty = DependencyProperty.RegisterAttached("SelectionChangedHandler", typeof (EventHandler), typeof (C1RichTextTool), new PropertyMetadata(null));
    private static DependencyProperty DocumentChangedHandlerProperty = DependencyProperty.RegisterAttached("DocumentChangedHandler", typeof (EventHandler), typeof (C1RichTextTool), new PropertyMetadata(null));
    private static DependencyProperty ViewModeChangedHandlerProperty = DependencyProperty.RegisterAttached("ViewModeHandler", typeof (EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>>), typeof (C1RichTextTool), new PropertyMetadata(null));

    /// <summary>
    /// A binding with no Source resolves against the element's DataContext, so the tool follows
    /// whatever RichTextBox property its data context exposes.
    /// </summary>
    public static void Initialize(FrameworkElement element, DependencyProperty property)
    {
      element.SetBinding(property, new Binding() { Path = new PropertyPath("RichTextBox", new object[0]) });
    }

    /// <summary>
    /// Called once per tool type, as the zoom tools do in their static fields. Every such property
    /// sends its changes to OnRichTextBoxChanged.
    /// </summary>
    public static DependencyProperty RegisterProperty(Type ownerType)
    {
      return DependencyProperty.Register("RichTextBox", typeof (C1RichTextBox), ownerType, new PropertyMetadata(new PropertyChangedCallback(C1RichTextTool.OnRichTextBoxChanged)));
    }

    private static void OnRichTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs a)
    {
      // Elements that are not IUpdateableTool get nothing hooked, since every handler would only
      // call Update.
      IUpdateableTool current = d as IUpdateableTool;
      if (current == null)
        return;
      // Refresh at once against the new editor. A null new value skips this and only unhooks.
      if (a.NewValue != null)
        current.Update();
      if (a.OldValue is C1RichTextBox)
      {
        // The removal builds a delegate from the stored instance's Invoke. It compares equal to
        // the one added, with the same target and method, so the old editor stops calling this
        // tool.
        EventHandler<C1TextChangedEventArgs> oldTextChangedHandler = d.GetValue(C1RichTextTool.TextChangedHandlerProperty) as EventHandler<C1TextChangedEventArgs>;
        if (oldTextChangedHandler != null)
        {
          ((C1RichTextBox) a.OldValue).TextChanged -= new EventHandler<C1TextChangedEventArgs>(oldTextChangedHandler.Invoke);
          d.ClearValue(C1RichTextTool.TextChangedHandlerProperty);
        }
        EventHandler oldSelectionChangedHandler = d.GetValue(C1RichTextTool.SelectionChangedHandlerProperty) as EventHandler;
        if (oldSelectionChangedHandler != null)
        {
          ((C1RichTextBox) a.OldValue).SelectionChanged -= new EventHandler(oldSelectionChangedHandler.Invoke);
          d.ClearValue(C1RichTextTool.SelectionChangedHandlerProperty);
        }
        EventHandler oldDocumentChangedHandler = d.GetValue(C1RichTextTool.DocumentChangedHandlerProperty) as EventHandler;
        if (oldDocumentChangedHandler != null)
        {
          ((C1RichTextBox) a.OldValue).DocumentChanged -= new EventHandler(oldDocumentChangedHandler.Invoke);
          d.ClearValue(C1RichTextTool.DocumentChangedHandlerProperty);
        }
        EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>> oldViewModeChangedHandler = d.GetValue(C1RichTextTool.ViewModeChangedHandlerProperty) as EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>>;
        if (oldViewModeChangedHandler != null)
        {
          ((C1RichTextBox) a.OldValue).ViewModeChanged -= new EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>>(oldViewModeChangedHandler.Invoke);
          d.ClearValue(C1RichTextTool.ViewModeChangedHandlerProperty);
        }
        // Undo and redo tools are updated a second time here, after the old editor's handlers are
        // removed. Other tools are not.
        if (current is C1RedoTool || current is C1UndoTool)
          current.Update();
      }
      C1RichTextBox element = a.NewValue as C1RichTextBox;
      if (element == null)
        return;
      // Each lambda captures the tool, so any of the four events re-runs its Update. The delegate
      // is stored on the tool right after subscribing so a later change can remove it.
      EventHandler<C1TextChangedEventArgs> textChangedHandler = new EventHandler<C1TextChangedEventArgs>((object s, C1TextChangedEventArgs e) => current.Update());
      element.TextChanged += new EventHandler<C1TextChangedEventArgs>(textChangedHandler.Invoke);
      d.SetValue(C1RichTextTool.TextChangedHandlerProperty, textChangedHandler);
      EventHandler selectionChangedHandler = (s, e) => current.Update();
      element.SelectionChanged += new EventHandler(selectionChangedHandler.Invoke);
      d.SetValue(C1RichTextTool.SelectionChangedHandlerProperty, selectionChangedHandler);
      EventHandler documentChangedHandler = (s, e) => current.Update();
      element.DocumentChanged += new EventHandler(documentChangedHandler.Invoke);
      d.SetValue(C1RichTextTool.DocumentChangedHandlerProperty, documentChangedHandler);
      EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>> viewModeChangedHandler = (s, e) => current.Update();
      element.ViewModeChanged += new EventHandler<C1.Silverlight.PropertyChangedEventArgs<TextViewMode>>(viewModeChangedHandler.Invoke);
      d.SetValue(C1RichTextTool.ViewModeChangedHandlerProperty, viewModeChangedHandler);
    }
  }
}
