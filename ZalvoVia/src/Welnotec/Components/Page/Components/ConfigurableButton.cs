/*
 * The base for buttons that show either text or an image, chosen by SelectedButtonType. The image
 * is what GetElementUsages reports.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Design;

namespace Welnotec.Components.Page.Components
{
	public abstract class ConfigurableButton : ContentBase<object>, IElementLinkProvider
	{
		/// <summary>
		/// This public field backs SelectedButtonType; writing it directly skips the
		/// OnPropertyChanged call in the property setter.
		/// </summary>
		public ButtonType selectedButtonType;

		private string text;
		/// <summary>
		/// Text and Image both key PropertyHiddenByValue on SelectedButtonType being
		/// ButtonType.Image, with opposite flags, so their visibility follows that one setting.
		/// </summary>
		[RequiredProperty( "Text can not be null" )]
		[PropertyClassification( 2, "Text", "Component Settings" )]
		[PropertyHiddenByValue( "SelectedButtonType", ButtonType.Image, true )]
		[WritableValue]
		public string Text
		{
			get { return text; }
			set
			{
				text = value;
				OnPropertyChanged( "Text" );
			}
		}

		private ImageInfo image;
		[WritableValue]
		[PropertyHiddenByValue( "SelectedButtonType", ButtonType.Image, false )]
		[PropertyClassification( 2, "Image", "Component Settings" )]
		public ImageInfo Image
		{
			get { return image; }
			set
			{
				image = value;
				OnPropertyChanged( "Image" );
			}
		}

		public virtual ElementUsageData[] GetElementUsages()
		{
			// Returns null when no Image is set; otherwise the image supplies its own usages. The
			// method is virtual, so subclasses may report more.
			return this.Image == null ? null : this.Image.GetElementUsages();
		}

		[WritableValue]
		[PropertyClassification( 1, "Select Button Type", "Component Settings" )]
		public ButtonType SelectedButtonType
		{
			get { return selectedButtonType; }
			set
			{
				selectedButtonType = value;
				OnPropertyChanged( "SelectedButtonType" );
			}
		}
	}
}
