/*
 * Extends SilverPart with two comment settings, a ShowCommentsOptions choice and a rich-text
 * toggle, placed at positions 0 and 1 of the Comment Settings group. Both setters raise
 * OnPropertyChanged on every assignment, whether or not the value changed.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class AddCommentPart : SilverPart
	{
		ShowCommentsOptions showComments;
		[PropertyClassification(0, "Show Comments", "Comment Settings")]
		[WritableValue]
		public ShowCommentsOptions ShowComments
		{
			get { return showComments; }
			set
			{
				showComments = value;
				OnPropertyChanged( "ShowComments" );
			}
		}

		bool useRichTextEditor;
		[PropertyClassification(1, "Use Rich Text Editor", "Comment Settings")]
		[WritableValue]
		public bool UseRichTextEditor
		{
			get { return useRichTextEditor; }
			set
			{
				useRichTextEditor = value;
				OnPropertyChanged( "UseRichTextEditor" );
			}
		}
	}
}
