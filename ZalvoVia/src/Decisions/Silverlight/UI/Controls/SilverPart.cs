/*
 * Holds the configurable settings of a form part: a part type, a set of three-state display flags,
 * title options and a designer-facing set of height values. Every setter stores its field and then
 * raises OnPropertyChanged with the property's name, even when the value is unchanged. The flags
 * are Boolean? so that an unset value can be told apart from an explicit yes or no. The Designer
 * height properties keep their own NaN-initialised fields and push non-NaN values into the base
 * Requested sizes. The overrides of those base sizes here only forward to the base while carrying
 * PropertyHidden.
 */
using System;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Controls
{
		public class SilverPart : SilverFormComponentBase
		{
				private SilverPartType silverPartType = SilverPartType.BaseContent;
				/// <summary>
				/// These labels are handed to every SilverPartPropertyEditor below, one label for
				/// each state a Boolean? can hold, with DEFAULT_STRING standing for the unset
				/// state.
				/// </summary>
				private const string DEFAULT_STRING = "Use portal settings";
				private const string TRUE_STRING = "Yes";
				private const string FALSE_STRING = "No";

				[PropertyClassification( 0, "Part Type", "Settings" )]
				[WritableValue]
				public SilverPartType SilverPartType
				{
						get { return silverPartType; }
						set
						{
								silverPartType = value;
								// The name passed to OnPropertyChanged is a plain string literal
								// the compiler does not check, so it must be kept equal to the
								// property name when renaming.
								OnPropertyChanged( "SilverPartType" );
						}
				}

				/// <summary>
				/// A null here leaves the setting unset, which is distinct from an explicit false;
				/// the same holds for each Boolean? flag in this class.
				/// </summary>
				private Boolean? hasDarkTheme;

				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[PropertyClassification( 1, "Use Dark Theme", "Settings" )]
				[WritableValue]
				public Boolean? HasDarkTheme
				{
						get { return hasDarkTheme; }
						set
						{
								hasDarkTheme = value;
								OnPropertyChanged( "HasDarkTheme" );
						}
				}

				private Boolean? showShadow;

				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[PropertyClassification( 2, "Shadow Is Visible", "Settings" )]
				public Boolean? ShowShadow
				{
						get { return showShadow; }
						set
						{
								showShadow = value;
								OnPropertyChanged( "ShowShadow" );
						}
				}

				private Boolean? hideActionMenu;

				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[PropertyClassification( 3, "Hide Actions Menu", "Settings" )]
				public Boolean? HideActionMenu
				{
						get { return hideActionMenu; }
						set
						{
								hideActionMenu = value;
								OnPropertyChanged( "HideActionMenu" );
						}
				}


				private Boolean? actionsAsIcons;

				[WritableValue]
				[PropertyClassification( 4, "Show Actions as Icons", "Settings" )]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				public Boolean? ActionsAsIcons
				{
						get { return actionsAsIcons; }
						set
						{
								actionsAsIcons = value;
								OnPropertyChanged( "ActionsAsIcons" );
						}
				}

				private Boolean? hideTitleBar;

				[PropertyClassification( 5, "Hide Titlebar", "Settings" )]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[WritableValue]
				public Boolean? HideTitleBar
				{
						get { return hideTitleBar; }
						set
						{
								hideTitleBar = value;
								OnPropertyChanged( "HideTitleBar" );
						}
				}

				private Boolean? hasSmallTitlebar;

				/// <summary>
				/// This property and ActionsOnTitlebar both refer to HideTitleBar by name in
				/// PropertyHiddenByValue, so renaming HideTitleBar means updating these strings
				/// too.
				/// </summary>
				[PropertyHiddenByValue( "HideTitleBar", true, true )]
				[PropertyClassification( 6, "Use Small Titlebar", "Settings" )]
				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				public Boolean? HasSmallTitleBar
				{
						get { return hasSmallTitlebar; }
						set
						{
								hasSmallTitlebar = value;
								OnPropertyChanged( "HasSmallTitleBar" );
						}
				}

				private Boolean? actionsOnTitlebar;
				#region new part features
				[PropertyHiddenByValue( "HideTitleBar", true, true )]
				[PropertyClassification( 7, "Show Titlebar Controls", "Settings" )]
				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				public Boolean? ActionsOnTitlebar
				{
						get { return actionsOnTitlebar; }
						set
						{
								actionsOnTitlebar = value;
								OnPropertyChanged( "ActionsOnTitlebar" );
						}
				}
				#endregion

				private Boolean? isClosable;

				[PropertyClassification( 8, "Is Closable", "Settings" )]
				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				public Boolean? IsSilverPartClosable
				{
						get { return isClosable; }
						set
						{
								isClosable = value;
								OnPropertyChanged( "IsSilverPartClosable" );
						}
				}

				private Boolean? isCollapsable;

				[WritableValue]
				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[PropertyClassification( 9, "Is Collapsable", "Settings" )]
				public Boolean? IsSilverPartCollapsable
				{
						get { return isCollapsable; }
						set
						{
								isCollapsable = value;
								OnPropertyChanged( "IsSilverPartCollapsable" );
						}
				}

				/// <summary>
				/// Unlike the flags around it, this is a plain bool, so it has no unset state and
				/// starts as false.
				/// </summary>
				bool isCollapsed;

				[PropertyClassification( 10, "Is collapsed", "Settings" )]
				[WritableValue]
				public bool IsCollapsed
				{
						get { return isCollapsed; }
						set
						{
								isCollapsed = value;
								OnPropertyChanged( "IsCollapsed" );
						}
				}

				private Boolean? isTransparent;

				[SilverPartPropertyEditor( DEFAULT_STRING, TRUE_STRING, FALSE_STRING )]
				[PropertyClassification( 12, "Use Transparent Background", "Settings" )]
				[WritableValue]
				public Boolean? IsTransparent
				{
						get { return isTransparent; }
						set
						{
								isTransparent = value;
								OnPropertyChanged( "IsTransparent" );
						}
				}

				private bool useCustomTitle;

				/// <summary>
				/// FolderDataName refers to this property by name in its PropertyHiddenByValue
				/// attribute.
				/// </summary>
				[PropertyClassification( 0, "Use Custom Title", "Settings" )]
				[WritableValue]
				public bool UseCustomTitle
				{
						get { return useCustomTitle; }
						set
						{
								useCustomTitle = value;
								OnPropertyChanged( "UseCustomTitle" );
						}
				}

				string title;

				/// <summary>
				/// Title carries no PropertyClassification, unlike the other settings in this
				/// class.
				/// </summary>
				[WritableValue]
				public string Title
				{
						get { return title; }
						set
						{
								title = value;
								OnPropertyChanged( "Title" );
						}
				}

				string folderDataName;

				[PropertyHiddenByValue( "UseCustomTitle", false, true )]
				[PropertyClassification( 1, "Folder data name", "Settings" )]
				[WritableValue]
				public string FolderDataName
				{
						get { return folderDataName; }
						set
						{
								folderDataName = value;
								OnPropertyChanged( "FolderDataName" );
						}
				}

				/// <summary>
				/// NaN marks a value the designer has not set; each getter below falls back when
				/// its field is NaN, so these fields must start as NaN and not 0.
				/// </summary>
				double designerRequestedHeight = Double.NaN;
				double designerRequestedMinHeight = Double.NaN;
				double designerRequestedMaxHeight = Double.NaN;

				[WritableValue]
				[PropertyClassification( 20, "Height", "Size and Tabs" )]
				public double DesignerRequestedHeight
				{
						// With the field still NaN and base.RequestedHeight at 300, this returns
						// 300; after assigning 250, it returns 250.
						get
						{
								return double.IsNaN( designerRequestedHeight ) ? base.RequestedHeight : designerRequestedHeight;
						}
						// Only a non-NaN value is copied to base.RequestedHeight. Assigning NaN
						// clears the field but leaves the base as it was, so after setting 250 and
						// then NaN the getter still reports 250.
						set
						{
								designerRequestedHeight = value;
								if ( !double.IsNaN( designerRequestedHeight ) )
										base.RequestedHeight = designerRequestedHeight;
						}
				}

				/// <summary>
				/// Passes straight through to the base; the override exists to carry
				/// PropertyHidden, which leaves DesignerRequestedHeight as the exposed height.
				/// </summary>
				[PropertyHidden]
				public override double RequestedHeight
				{
						get { return base.RequestedHeight; }
						set { base.RequestedHeight = value; }
				}

				[WritableValue]
				[PropertyHiddenByValue( "SetMaxSize", true, false )]
				[PropertyClassification( 20, "Maximum Height", "Size and Tabs", "Maximum" )]
				public double DesignerRequestedMaxHeight
				{
						get
						{
								// An unset maximum falls back to DesignerRequestedHeight, not to
								// base.RequestedMaxHeight. With the max field NaN and a designer
								// height of 400, this returns 400.
								return double.IsNaN( designerRequestedMaxHeight ) ? DesignerRequestedHeight : designerRequestedMaxHeight;
						}
						set
						{
								designerRequestedMaxHeight = value;

								if ( !double.IsNaN( designerRequestedMaxHeight ) )
										base.RequestedMaxHeight = designerRequestedMaxHeight;
						}
				}

				[PropertyHidden]
				public override double RequestedMaxHeight
				{
						get { return base.RequestedMaxHeight; }
						set { base.RequestedMaxHeight = value; }
				}

				[PropertyHiddenByValue( "SetMinSize", true, false )]
				[PropertyClassification( 20, "Minimum Height", "Size and Tabs", "Minimum" )]
				[WritableValue]
				public double DesignerRequestedMinHeight
				{
						get
						{
								// This uses the same fallback as the maximum: an unset minimum
								// reports the current DesignerRequestedHeight.
								return double.IsNaN( designerRequestedMinHeight ) ? DesignerRequestedHeight : designerRequestedMinHeight;
						}
						set
						{
								designerRequestedMinHeight = value;

								// Assigning NaN leaves base.RequestedMinHeight untouched.
								if ( !double.IsNaN( designerRequestedMinHeight ) )
										base.RequestedMinHeight = designerRequestedMinHeight;
						}
				}

				[PropertyHidden]
				public override double RequestedMinHeight
				{
						get { return base.RequestedMinHeight; }
						set { base.RequestedMinHeight = value; }
				}
		}
}
