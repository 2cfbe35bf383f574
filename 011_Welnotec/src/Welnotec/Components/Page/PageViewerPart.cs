/*
 * A page part set up to show another page, chosen either by id or by name according to Specify. It
 * also stores a page-not-found message and a minimum message width. Every setter except
 * MessageMinimumWidth raises change notification on each assignment, even when the value is
 * unchanged. The element usage it reports comes from PageId alone.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Utilities;
using System.Windows;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Design;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page
{
	public class PageViewerPart : SilverPart, IElementLinkProvider
	{
		/// <summary>
		/// The attributes on PageId and PageName refer to these values. PageId is the first member,
		/// so an unassigned Specify starts as PageId.
		/// </summary>
		public enum PageInput
		{
			PageId,
			PageName
		}
        
        private string pageId;
		private PageInput pageInput;
        private string pageName;
        private string pageNotFoundMessage;
	    
        [PropertyHiddenByValue("Specify", PageInput.PageName, true)]
        [WritableValue]
		[PropertyClassification(1, "Page", new string[] { "Page Settings" })]
		[ElementRegistrationPickerEditor(new ElementType[] { ElementType.Page })]
		public string PageId
		{
			get { return this.pageId; }
			set { this.pageId = value; OnPropertyChanged("PageId"); }
		}

		[WritableValue]
		[PropertyClassification(0, "Specify", new string[] { "Page Settings" })]
		public PageInput Specify
		{
			get { return this.pageInput; }
			set { pageInput = value; OnPropertyChanged("Specify"); }
		}
		[PropertyClassification(1, "Page", new string[] { "Page Settings" })]
		[PropertyHiddenByValue("Specify", PageInput.PageId, true)]
		[WritableValue]
		public string PageName
		{
			get { return this.pageName; }
			set { this.pageName = value; OnPropertyChanged("PageName"); }
		}

		[WritableValue]
		[PropertyClassification(3, "Page Not Found Message", new string[] { "Page Settings" })]
		public string PageNotFoundMessage
		{
			get { return this.pageNotFoundMessage; }
			set { this.pageNotFoundMessage = value; OnPropertyChanged("PageNotFoundMessage"); }
		}

	    private int messageMinimumWidth;

	    [PropertyClassification(4, "Message Minimum Width", new string[] { "Page Settings" })]
	    [WritableValue]
	    public int MessageMinimumWidth
	    {
	        get { return this.messageMinimumWidth; }
	        set { this.messageMinimumWidth = value; }
	    }

	    public ElementUsageData[] GetElementUsages()
	    {
	        
	        // Only PageId is checked, whatever Specify holds. A page chosen by name alone
	        // therefore yields no usage.
	        if(!string.IsNullOrWhiteSpace(this.PageId))
	        return new ElementUsageData[]
	        {
	            new ElementUsageData()
	            {
	                ToEntityId = this.PageId,
	                Role = "Page"
	            }
	        };
	        // When no id is set, this returns null rather than an empty array.
	        return null;
	    }
	}
}
