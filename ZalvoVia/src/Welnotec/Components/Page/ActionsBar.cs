/*
 * Configures an actions bar: whether an 'All' button shows, an optional array of
 * ActionButtonOverride filters, minimum counts of primary and secondary actions, and an optional
 * default action. Most setters raise OnPropertyChanged directly, while the default-action pair
 * goes through ChangeProperty. DefaultActionButtonInfo is a plain holder whose ToString builds a
 * Category.Name label.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components.Page
{
	public class ActionsBar : SilverFormComponentBase
	{
		bool showAllButton = true;
		[PropertyClassification( 10, "Show 'All' button", "Display Info" )]
		[WritableValue]
		public bool ShowAllButton
		{
			get { return showAllButton; }
			set
			{
				if ( showAllButton == value )
					return;
				showAllButton = value;
				OnPropertyChanged( "ShowAllButton" );
			}
		}

		bool filterActions = false;
		[PropertyClassification( 20, "Filter actions", "Display Info" )]
		[WritableValue]
		public bool FilterActions
		{
			get { return filterActions; }
			set
			{
				if ( filterActions == value )
					return;
				filterActions = value;
				OnPropertyChanged( "FilterActions" );
			}
		}

		/// <summary>
		/// The array starts as null. The setter has no equality check, so assigning the same array
		/// still raises a notification. Edits to elements inside the array do not pass through this
		/// setter.
		/// </summary>
		ActionButtonOverride[] actionFilters = null;
		[PropertyClassification( 30, "Action filters", "Display Info" )]
		[PropertyHiddenByValue( "FilterActions", false, true )]
		[WritableValue]
		public ActionButtonOverride[] ActionFilters
		{
			get { return actionFilters; }
			set
			{
				actionFilters = value;
				OnPropertyChanged( "ActionFilters" );
			}
		}

		int minPrimaryActions;
		/// <summary>
		/// MinPrimaryActions and MinSecondaryActions accept any int; no range check is made here.
		/// </summary>
		[PropertyClassification(31, "Minimum Number of Primary Actions", "Display Info")]
		[PropertyHiddenByValue( "FilterActions", true, true )]
		[WritableValue]
		public int MinPrimaryActions
		{
			get { return minPrimaryActions; }
			set
			{
				minPrimaryActions = value;
				OnPropertyChanged( "MinPrimaryActions" );
			}
		}

		int minSecondaryActions;
		[PropertyClassification(32, "Minimum Number of Secondary Actions", "Display Info")]
		[WritableValue]
		[PropertyHiddenByValue( "FilterActions", true, true )]
		public int MinSecondaryActions
		{
			get { return minSecondaryActions; }
			set
			{
				minSecondaryActions = value;
				OnPropertyChanged( "MinSecondaryActions" );
			}
		}

		bool hasDefaultAction = false;
		[PropertyClassification(10, "Has Default Action", "Default Action")]
		[WritableValue]
		public bool HasDefaultAction
		{
			get { return hasDefaultAction; }
			set { this.ChangeProperty( ref hasDefaultAction, value, "HasDefaultAction" ); }
		}

		DefaultActionButtonInfo defaultAction = null;
		[PropertyClassification(20, "Default Action", "Default Action")]
		[PropertyHiddenByValue( "HasDefaultAction", false, true )]
		[WritableValue]
		public DefaultActionButtonInfo DefaultAction
		{
			get { return defaultAction; }
			set { this.ChangeProperty( ref defaultAction, value, "DefaultAction" ); }
		}
	}

	[Writable]
	public sealed class DefaultActionButtonInfo
	{
		/// <summary>
		/// Category and Name have plain setters that raise no change events.
		/// </summary>
		string category;
		[WritableValue]
		public string Category
		{
			get { return category; }
			set { category = value; }
		}

		string name;
		[WritableValue]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public override string ToString()
		{
			// A blank Category adds no prefix, and a blank Name becomes a placeholder: ('Sales',
			// 'Approve') gives 'Sales.Approve', (null, 'Approve') gives 'Approve', and ('Sales', '
			// ') gives 'Sales.{No Action Selected}'.
			return ( String.IsNullOrWhiteSpace( Category ) ? String.Empty : String.Format( "{0}.", Category ) ) + ( String.IsNullOrWhiteSpace( Name ) ? "{No Action Selected}" : Name );
		}
	}
}
