/*
 * Holds two designer settings for a comment part: which comments to show and whether the rich text
 * editor is used.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page
{
    public class AddCommentPart : SilverPart
    {
        private ShowCommentsOptions showComments;
        [PropertyClassification(0, "Show Comments", new[] {"Comment Settings"})]
        [WritableValue]
        public ShowCommentsOptions ShowComments { 
            get {
                return this.showComments;
            }
            set {
                // There is no equality check, so assigning the current value still notifies
                // listeners. UseRichTextEditor behaves the same way and defaults to false.
                this.showComments = value;
                this.OnPropertyChanged("ShowComments");
            }
        }

        private bool useRichTextEditor;
        [PropertyClassification(1, "Use Rich Text Editor", new[] {"Comment Settings"})]
        [WritableValue]
        public bool UseRichTextEditor { 
            get {
                return this.useRichTextEditor;
            }
            set {
                this.useRichTextEditor = value;
                this.OnPropertyChanged("UseRichTextEditor");
            }
        }

    }
}
