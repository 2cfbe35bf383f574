/*
 * Rich text element read and written as XML through SetElement and GetElement, offering separate
 * C1Inline views for runtime and design time.
 */
using System.Xml.Linq;
using C1.Silverlight.RichTextBox.Documents;

namespace Decisions.Silverlight.UI.Controls.RichText.Internal
{
    internal interface IRichUIElement
    {   
        void SetElement(XElement element);
        XElement GetElement();
        void ShowContextMenu();
        void RunAction();
        C1Inline GetRuntimeView();
        C1Inline GetDesignTimeView();
        void SetDesignContainer(C1Inline container);
    }
}
