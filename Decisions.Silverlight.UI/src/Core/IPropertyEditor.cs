/*
 * Property grid editor initialized with a context provider and node information. It exposes
 * validation issues with a change event, raises context popups, is told when one closes, and picks
 * its label placement.
 */
using System;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Controls.PropertyGrid;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Core
{
    public interface IPropertyEditor : IEditor
    {
        PropertyEditorLabelPlacement LabelPlacement { get; }

        // Initialize
        void Initialize(IContextProvider provider, PropertyNodeInformation information);

        // Validation
        TorveNor.ValidationIssue[] InvalidReasons { get; }
        event EventHandler InvalidReasonsChanged;
        
        // Context Popup
        event ContextPopupHandler ContextPopup;
        void ContextPopupClosed(bool confirmed, IContextProvider context);

        // UI functions
       void FocusWhenLoaded();
    }

    /// <summary>
    /// Where an editor's label sits: nowhere, to the left, or above.
    /// </summary>
    public enum PropertyEditorLabelPlacement
    {
        None,
        Left,
        Top
    }
}
