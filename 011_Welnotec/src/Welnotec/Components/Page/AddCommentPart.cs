/*
 * Settings for a comment part: which ShowCommentsOptions mode applies and whether a rich text
 * editor is used. Both setters store the value and call OnPropertyChanged on every assignment,
 * without checking for a change.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;

namespace Welnotec.Components.Page
{
    public class AddCommentPart : SilverPart
    {
        [PropertyClassification(0, "Show Comments", "Comment Settings")]
        [WritableValue]
        public ShowCommentsOptions ShowComments
        {
            get { return showComments; }
            set
            {
                showComments = value;
                OnPropertyChanged("ShowComments");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Use Rich Text Editor", "Comment Settings")]
        public bool UseRichTextEditor
        {
            get { return useRichTextEditor; }
            set
            {
                useRichTextEditor = value;
                OnPropertyChanged("UseRichTextEditor");
            }
        }

        /// <summary>
        /// There are no initializers, so showComments starts as the enum's zero value and the flag
        /// as false.
        /// </summary>
        private ShowCommentsOptions showComments;
        private bool useRichTextEditor;
    }
}
