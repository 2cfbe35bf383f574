/*
 * Describes how one action button is located and, optionally, shown differently. The Specify
 * Action group names the original category and action. The Display Information group carries a
 * replacement type, sort index, name and category. The class raises its own PropertyChanged events
 * instead of inheriting them. Every setter returns early when the new value equals the current
 * one, so a repeated assignment raises no event. String fields start as String.Empty, not null.
 */
using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.ComponentModel;
using TorveNor.Design.Properties;


namespace Welnotec.Components.Page
{
	/// <summary>
	/// These numbers order the two groups that each property's PropertyClassification names; the
	/// group strings there must match these exactly.
	/// </summary>
	[CategoryClassification( 10, "Specify Action" )]
	[CategoryClassification( 20, "Display Information" )]
	[Writable]
	public sealed class ActionButtonOverride : INotifyPropertyChanged
	{
		string originalCategory = String.Empty;
		[PropertyClassification( 10, "Category", "Specify Action" )]
		[WritableValue]
		public string OriginalCategory
		{
			get { return originalCategory; }
			set
			{
				// String == compares by value, so assigning an equal but separate string still
				// returns here without raising an event.
				if ( originalCategory == value )
					return;
				originalCategory = value;
				OnPropertyChanged( "OriginalCategory" );
			}
		}

		string originalActionName = String.Empty;
		[PropertyClassification( 20, "Action name", "Specify Action" )]
		[WritableValue]
		public string OriginalActionName
		{
			get { return originalActionName; }
			set
			{
				if ( originalActionName == value )
					return;
				originalActionName = value;
				OnPropertyChanged( "OriginalActionName" );
			}
		}

		bool overrideDisplayInfo = false;
		[PropertyClassification( 10, "Override display info", "Display Information" )]
		[WritableValue]
		public bool OverrideDisplayInfo
		{
			get { return overrideDisplayInfo; }
			set { 
				if(overrideDisplayInfo == value)
					return;
				overrideDisplayInfo = value;
				OnPropertyChanged( "OverrideDisplayInfo" );
			}
		}

		/// <summary>
		/// The default is KeepOriginal, so a fresh override leaves the display type as it was.
		/// </summary>
		private ActionButtonOverrideType overridedType = ActionButtonOverrideType.KeepOriginal;
		[PropertyClassification( 20, "Display type", "Display Information" )]
		[PropertyHiddenByValue( "OverrideDisplayInfo", false, true )]
		[WritableValue]
		public ActionButtonOverrideType OverridedType
		{
			get { return overridedType; }
			set
			{
				if ( overridedType == value )
					return;
				overridedType = value;
				OnPropertyChanged( "OverridedType" );
			}
		}

		int overridedSortIndex = 0;
		[PropertyClassification( 25, "Sort index", "Display Information" )]
		[PropertyHiddenByValue( "OverrideDisplayInfo", false, true )]
		[WritableValue]
		public int OverridedSortIndex
		{
			get { return overridedSortIndex; }
			set
			{
				if ( overridedSortIndex == value )
					return;
				overridedSortIndex = value;
				OnPropertyChanged( "OverridedSortIndex" );
			}
		}

		string overridedActionName = String.Empty;
		[PropertyClassification( 30, "Action name", "Display Information" )]
		[PropertyHiddenByValue( "OverrideDisplayInfo", false, true )]
		[WritableValue]
		public string OverridedActionName
		{
			get { return overridedActionName; }
			set
			{
				if ( overridedActionName == value )
					return;
				overridedActionName = value;
				OnPropertyChanged( "OverridedActionName" );
			}
		}

		bool showInCategory = false;
		[PropertyClassification( 40, "Show in category", "Display Information" )]
		[PropertyHiddenByValue( "OverrideDisplayInfo", false, true )]
		[WritableValue]
		public bool ShowInCategory
		{
			get { return showInCategory; }
			set
			{
				if ( showInCategory == value )
					return;
				showInCategory = value;
				OnPropertyChanged( "ShowInCategory" );
			}
		}

		string overridedCategory = String.Empty;
		[PropertyClassification( 50, "Category name", "Display Information" )]
		[PropertyHiddenByValue( "ShowInCategory", false,true )]
		[PropertyHiddenByValue( "OverrideDisplayInfo", false, true )]
		[WritableValue]
		public string OverridedCategory
		{
			get { return overridedCategory; }
			set {
				if ( overridedCategory == value )
					return;
				overridedCategory = value;
				OnPropertyChanged( "OverridedCategory" );
			}
		}


		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when at least one handler is attached; with no subscribers
		/// the call does nothing.
		/// </summary>
		private void OnPropertyChanged( string propertyName )
		{
			if ( PropertyChanged != null )
				PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
		}
		#endregion
	}
}
