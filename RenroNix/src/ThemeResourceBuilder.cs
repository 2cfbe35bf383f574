/*
 * Builds one in-memory WPF ResourceDictionary from a theme. Fragment XAML files named by the theme
 * are loaded, and their keyed children are sorted into per-kind lists. Values from ThemeData then
 * override or extend those lists, matched by key text. Derived entries are added next:
 * SolidColorBrushes for dashed color keys, typed sys resources and TextBlock styles for fonts,
 * alias copies of brushes, and Category.Control.Property brush mappings. Device profile properties
 * are serialized with XamlWriter and merged into defaults, and the lists are written in a fixed
 * order with a timestamp string first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Linq;
using TorveNor;
using TorveNor.ServiceLayer.Services.Theme;
using TorveNor.Utilities;

namespace RenroNix {
	internal static class ThemeResourceBuilder {
		private const String NAME_ATTRIBUTE = "Name";
		private const String KEY_ATTRIBUTE = "Key";
		private const String VALUE_ATTRIBUTE = "Value";
		private const String TYPE_ATTRIBUTE = "Type";
		private const String PATH_ATTRIBUTE = "Path";
		private const String IS_DEFAULT_ATTRIBUTE = "IsDefault";
		private const String DEPENDS_ON_ATTRIBUTE = "DependsOn";
		private const String USE_IN_DEFINITION_ATTRIBUTE = "UseInDefinition";
		private const String GENERATE_TEXT_BLOCK_ATTRIBUTE = "GenerateTextBlock";
		/// <summary>
		/// A getter, not a cached field: every read returns a new empty ResourceDictionary element
		/// in the presentation namespace, so each build starts from a fresh root.
		/// </summary>
		private static XElement ResourceDictionaryElement { get { return new XElement( RootNamespace + "ResourceDictionary" ); } }
		private static readonly XNamespace DecisionsNamespace = XNamespace.Get( "http://decisions.com/themes" );
		private static readonly XNamespace RootNamespace = XNamespace.Get( "http://schemas.microsoft.com/winfx/2006/xaml/presentation" );
		private static readonly XNamespace KeyNamespace = XNamespace.Get( "http://schemas.microsoft.com/winfx/2006/xaml" );
		private static readonly XNamespace CoreNamespace = XNamespace.Get( "clr-namespace:System;assembly=mscorlib" );
		/// <summary>
		/// BuildThemeResource compares every root attribute value of a fragment against these
		/// three, not just namespace declarations. A match keeps that attribute off the output
		/// root, while any other value, such as an xmlns declaration for the key namespace, is
		/// copied.
		/// </summary>
		private static readonly XNamespace[] IgnorableNamespaces = { 
			RootNamespace, 
			DecisionsNamespace, 
			XNamespace.Get("http://www.w3.org/2001/XMLSchema-instance")
		};
		private static readonly XAttribute ThemesNamespaceAttribute = new XAttribute( XNamespace.Xmlns + "themes", DecisionsNamespace );
		/// <summary>
		/// Only its name and value are used: the build sets the sys prefix on the root through
		/// SetAttributeValue, which adds the declaration or replaces one of the same name.
		/// </summary>
		private static readonly XAttribute CoreNamespaceAttribute = new XAttribute( XNamespace.Xmlns + "sys", CoreNamespace );
		#region theme resource set-upers
		/// <summary>
		/// Lazily yields one Pair per direct child that carries a key attribute: First is that
		/// attribute and Second the child itself. Children without one, and deeper descendants, are
		/// skipped.
		/// </summary>
		private static IEnumerable<Pair> GetKeyedElements( XElement root ) {
			foreach( XElement elem in root.Elements() ) {
				// Matches the local name case-insensitively in any namespace, so x:Key, Key and
				// key all count; the first such attribute wins.
				XAttribute keyAttribute = elem.Attributes().FirstOrDefault( a => a.Name.LocalName.ToLower() == "key" );

				if( null == keyAttribute ) { continue; }

				yield return new Pair( keyAttribute, elem );
			}
		}

		/// <summary>
		/// Most generated resources are keyed through here with a namespaced x:Key, and later code
		/// reads keys back as KeyNamespace + Key.
		/// </summary>
		private static XAttribute GetAttributeForKey( String keyName ) {
			return new XAttribute( KeyNamespace + KEY_ATTRIBUTE, keyName );
		}

		private static XElement GetElementForThemeColor( ThemeColor themeColor ) {
			return new XElement( RootNamespace + "Color",
				GetAttributeForKey( themeColor.Name ),
				themeColor.Color );
		}

		/// <summary>
		/// A null timestamp yields default(DateTime) formatted with the current culture, so the
		/// text is never empty.
		/// </summary>
		private static XElement GenerateThemeTimestamp( DateTime? timestamp ) {
			return new XElement( CoreNamespace + "String",
				GetAttributeForKey( "Timestamp" ),
				timestamp.GetValueOrDefault().ToString() );
		}

		/// <summary>
		/// Linear gradients become a LinearGradientBrush with one GradientStop child per break;
		/// Normal becomes a SolidColorBrush with the single Color.
		/// </summary>
		private static XElement GetElementForThemeGradient( ThemeGradient themeGradient ) {
			if( themeGradient.GradientType == ThemeGradientType.Linear ) {
				return new XElement( RootNamespace + "LinearGradientBrush",
					GetAttributeForKey( themeGradient.Name ),
					new XAttribute( "StartPoint", themeGradient.StartPoint ),
					new XAttribute( "EndPoint", themeGradient.EndPoint ),
					GetElementForThemeGradientBreak( themeGradient )
				);
			}
			else if( themeGradient.GradientType == ThemeGradientType.Normal ) {
				return new XElement( RootNamespace + "SolidColorBrush",
					GetAttributeForKey( themeGradient.Name ),
					new XAttribute( "Color", themeGradient.Color )
				);
			}

			// Any other gradient type gives null. The pair then holds a null Second, which
			// XContainer.Add ignores at write time and which the alias and mapping passes skip.
			return null;
		}

		/// <summary>
		/// Called as a plain method. The sequence is lazy, so stops are produced when the XElement
		/// constructor consumes it, in the order of Gradients.
		/// </summary>
		private static IEnumerable<XElement> GetElementForThemeGradientBreak( this ThemeGradient themeGradient ) {
			foreach( ThemeGradientBreak themeGradientBreak in themeGradient.Gradients ) {
				yield return new XElement( RootNamespace + "GradientStop",
					new XAttribute( "Offset", themeGradientBreak.Offset ),
					new XAttribute( "Color", themeGradientBreak.Color )
				);
			}
		}

		/// <summary>
		/// The key here is an unprefixed Key attribute, not x:Key. GenerateFontElements and
		/// GetFontStyle look up exactly that attribute, so a font without it yields no derived
		/// resources or style. A null Stretch becomes Normal.
		/// </summary>
		private static XElement GetElementForThemeFont( ThemeFont themeFont ) {
			XElement fontElementBase = new XElement( RootNamespace + "Font", new XAttribute( KEY_ATTRIBUTE, themeFont.Name ), new XAttribute( "FontFamily", themeFont.FontName ) );
			fontElementBase.Add( new XAttribute( "FontSize", themeFont.Size ) );
			fontElementBase.Add( new XAttribute( "FontWeight", themeFont.Bold ? "Bold" : "Normal" ) );
			fontElementBase.Add( new XAttribute( "FontStyle", themeFont.Italic ? "Italic" : "Normal" ) );
			fontElementBase.Add( new XAttribute( "FontStretch", themeFont.Stretch ?? "Normal" ) );

			// Only labels get GenerateTextBlock, which is what makes GetFontStyle emit a TextBlock
			// style; the attributes below become literal Setters on it.
			if( themeFont is ThemeLabel ) {
				fontElementBase.Add( new XAttribute( GENERATE_TEXT_BLOCK_ATTRIBUTE, true ) );

				ThemeLabel label = ( ThemeLabel ) themeFont;
				// NaN means unset for Width, Height and LineHeight, so those attributes are
				// written only for real numbers.
				if( !Double.IsNaN( label.Width ) )
					fontElementBase.Add( new XAttribute( "Width", label.Width ) );

				if( !Double.IsNaN( label.Height ) )
					fontElementBase.Add( new XAttribute( "Height", label.Height ) );

				if( !String.IsNullOrWhiteSpace( label.Visibility ) )
					fontElementBase.Add( new XAttribute( "Visibility", label.Visibility ) );

				// Values matching TextBlock defaults are left out: Opacity 1, Cursor Arrow and
				// TextTrimming None, as are blank strings.
				if( label.Opacity != 1 )
					fontElementBase.Add( new XAttribute( "Opacity", label.Opacity ) );

				if( !String.IsNullOrWhiteSpace( label.Cursor ) && label.Cursor != "Arrow" )
					fontElementBase.Add( new XAttribute( "Cursor", label.Cursor ) );

				if( !String.IsNullOrWhiteSpace( label.Foreground ) )
					fontElementBase.Add( new XAttribute( "Foreground", label.Foreground ) );

				if( !Double.IsNaN( label.LineHeight ) )
					fontElementBase.Add( new XAttribute( "LineHeight", label.LineHeight ) );

				if( !String.IsNullOrWhiteSpace( label.Text ) )
					fontElementBase.Add( new XAttribute( "Text", label.Text ) );

				if( label.Underlined )
					fontElementBase.Add( new XAttribute( "Underlined", "Underline" ) );

				if ( !String.IsNullOrWhiteSpace(label.TextWrapping) )
					fontElementBase.Add( new XAttribute( "TextWrapping", label.TextWrapping ) );

				if( !String.IsNullOrWhiteSpace( label.TextAlignment ) )
					fontElementBase.Add( new XAttribute( "TextAlignment", label.TextAlignment ) );

				if( !String.IsNullOrWhiteSpace( label.TextTrimming ) && label.TextTrimming != "None" )
					fontElementBase.Add( new XAttribute( "TextTrimming", label.TextTrimming ) );

				if( !String.IsNullOrWhiteSpace( label.VerticalAlignment ) )
					fontElementBase.Add( new XAttribute( "VerticalAlignment", label.VerticalAlignment ) );

				if( !String.IsNullOrWhiteSpace( label.HorizontalAlignment ) )
					fontElementBase.Add( new XAttribute( "HorizontalAlignment", label.HorizontalAlignment ) );
			}

			return fontElementBase;
		}

		/// <summary>
		/// Images become a sys:String holding the image Id under the image name, and defaults below
		/// become sys:Double values under their names.
		/// </summary>
		private static XElement GetElementForThemeImage( ThemeImage themeImage ) {
			return new XElement( CoreNamespace + "String",
				GetAttributeForKey( themeImage.Name ),
				themeImage.Id );
		}

		private static XElement GetElementForThemeDefault( ThemeDefault themeDefault ) {
			return new XElement( CoreNamespace + "Double",
				GetAttributeForKey( themeDefault.Name ),
				themeDefault.Value );
		}
		#endregion

		#region Font elements
		/// <summary>
		/// Expects the color element to carry x:Key. A key without a dash gives null and no brush.
		/// Otherwise the brush key is S plus everything from the first dash on, and its Color
		/// points back at the color: C-Primary gives S-Primary with Color {StaticResource
		/// C-Primary}.
		/// </summary>
		private static XElement GetSolidColorBrush(XElement color) {
			string colorKey = color.Attribute(KeyNamespace + KEY_ATTRIBUTE).Value;
			if (colorKey.IndexOf("-") == -1) return null;
			string key = string.Format("S{0}", colorKey.Substring(colorKey.IndexOf("-")));

			return new XElement(RootNamespace + "SolidColorBrush",
				GetAttributeForKey(key),
				new XAttribute("Color", String.Format("{{StaticResource {0}}}", colorKey)));
		}

		/// <summary>
		/// Fills the shared map of font attributes to sys types on first use.
		/// GenerateSettersForElement makes the same check, so whichever runs first fills it.
		/// </summary>
		private static XElement[] GenerateFontElements( XElement fontElement ) {
			if ( KnownBaseFontAttributesTypes.Count == 0 ) {
				KnownBaseFontAttributesTypes.Add("FontFamily", "String");
				KnownBaseFontAttributesTypes.Add("FontSize", "Double");
				KnownBaseFontAttributesTypes.Add("FontWeight", "String");
				KnownBaseFontAttributesTypes.Add("FontStretch", "String");
				KnownBaseFontAttributesTypes.Add("FontStyle", "String");
			}
			List<XElement> elements = new List<XElement>();
			XAttribute keyAttribute = fontElement.Attribute( KEY_ATTRIBUTE );
			// Without the unprefixed Key no resource can be named, so an empty array is returned.
			if ( keyAttribute == null ) return new XElement[0];
			String key;
			String type;
			foreach( XAttribute attribute in fontElement.Attributes() ) {
				if ( attribute == keyAttribute ) {
					continue;
				}
				if ( !KnownBaseFontAttributesTypes.ContainsKey( attribute.Name.LocalName) ) {
					continue;
				}
				// The resource key is the font key, a dot and the attribute name, and the sys type
				// comes from the map. For example, Key Body with FontSize 12 yields a sys:Double
				// keyed Body.FontSize holding 12. Attributes outside the five known names get no
				// resource.
				key = string.Format( "{0}.{1}", fontElement.Attribute( KEY_ATTRIBUTE ).Value, attribute.Name );
				type = KnownBaseFontAttributesTypes[ attribute.Name.LocalName ];
				var el = GenerateFontElement(key, type, attribute);
				if( el != null )
					elements.Add( el );
			}

			return elements.ToArray();
		}

		/// <summary>
		/// The element name is the sys type name, String or Double, so XAML types the text value
		/// when the dictionary is loaded.
		/// </summary>
		private static XElement GenerateFontElement( String key, String type, XAttribute attribute ) {
			return new XElement( CoreNamespace + type,
				GetAttributeForKey( key ),
				attribute.Value );
		}
		#endregion
		#region Font Styles
		/// <summary>
		/// Returns null unless the font has both the unprefixed Key and a GenerateTextBlock value
		/// that XmlConvert reads as true (true or 1); other text makes XmlConvert throw
		/// FormatException. The resulting TextBlock Style is keyed like the font.
		/// </summary>
		private static XElement GetFontStyle( XElement fontElement ) {
			XAttribute keyAttribute = fontElement.Attribute( KEY_ATTRIBUTE );
			if ( keyAttribute == null ) return null;

			bool generateTextBlock = fontElement.Attribute(GENERATE_TEXT_BLOCK_ATTRIBUTE) != null? XmlConvert.ToBoolean(fontElement.Attribute(GENERATE_TEXT_BLOCK_ATTRIBUTE).Value) : false;
			if( !generateTextBlock ) return null;

			return new XElement( RootNamespace + "Style",
				GetAttributeForKey( keyAttribute.Value ),
				new XAttribute( "TargetType", "TextBlock" ),
				GenerateSettersForElement( fontElement, keyAttribute )
			);
		}

		/// <summary>
		/// Known font attributes become Setters whose Value is a StaticResource to the
		/// key.attribute names made by GenerateFontElements. Every other attribute except Key and
		/// GenerateTextBlock is copied as a literal Setter.
		/// </summary>
		private static IEnumerable<XElement> GenerateSettersForElement( XElement element, XAttribute keyAttribute ) {
			if ( KnownBaseFontAttributesTypes.Count == 0 ) {
				KnownBaseFontAttributesTypes.Add("FontFamily", "String");
				KnownBaseFontAttributesTypes.Add("FontSize", "Double");
				KnownBaseFontAttributesTypes.Add("FontWeight", "String");
				KnownBaseFontAttributesTypes.Add("FontStretch", "String");
				KnownBaseFontAttributesTypes.Add("FontStyle", "String");
			}
			foreach (XAttribute attribute in element.Attributes()) {
				if (KnownBaseFontAttributesTypes.ContainsKey(attribute.Name.LocalName)) {
					yield return new XElement(RootNamespace + "Setter",
											new XAttribute("Property", attribute.Name.LocalName), new XAttribute(VALUE_ATTRIBUTE,
												string.Format("{{StaticResource {0}.{1}}}", keyAttribute.Value, attribute.Name.LocalName)));
					continue;
				}
				// The local-name test also drops an x:Key a fragment font may carry.
				if (attribute.Name.LocalName == KEY_ATTRIBUTE || attribute.Name.LocalName == GENERATE_TEXT_BLOCK_ATTRIBUTE) continue;
				// TextBlock has no Underlined property; the font element's Underlined is its
				// TextDecorations.
				yield return new XElement(RootNamespace + "Setter",
											new XAttribute("Property", attribute.Name.LocalName == "Underlined" ? "TextDecorations" : attribute.Name.LocalName),
											new XAttribute(VALUE_ATTRIBUTE,
												attribute.Value));
			}
		}
		#endregion
		/// <summary>
		/// Reads a flat alias file: each child's Key attribute becomes the alias name and its Value
		/// attribute the target key, and both are required on every child. The path is resolved
		/// against WebHostLocator's local path, not the webHostPath given to BuildThemeResource. A
		/// repeated Key makes Dictionary.Add throw ArgumentException.
		/// </summary>
		private static IDictionary<string, string> GetAliases( Fragment fragment ) {
			Dictionary<string, string> ret = new Dictionary<string, string>();

			string filePath = fragment.Path;
			string fullFilePath = String.Format( "{0}/{1}", WebHostLocator.GetWebHostLocalPath(), filePath );

			foreach( XElement aliasElement in XElement.Load( fullFilePath ).Elements() ) {
				ret.Add( aliasElement.Attribute( KEY_ATTRIBUTE ).Value,
					aliasElement.Attribute( VALUE_ATTRIBUTE ).Value );
			}

			return ret;
		}

		/// <summary>
		/// Merges a device profile by reflection: each public property whose value XamlWriter can
		/// serialize becomes a candidate keyed by the property name. A new key is appended. An
		/// existing key is replaced unless setDefault holds, in which case the fragment's element
		/// stays.
		/// </summary>
		private static void ElementsForDeviceProfile( ThemeDeviceProfile deviceProfile, IList<Pair> elements, IEnumerable<XAttribute> knownAttributes = null ) {
			// for all properties of device profile
			//		local element required
			//			get element
			//			set element default to value
			if( deviceProfile == null ) { return; }

			foreach( System.Reflection.PropertyInfo prop in deviceProfile.GetType().GetProperties() ) {
				Boolean required = true;
				XElement enew = GetElementForProperty( prop, deviceProfile );

				if( enew == null ) { continue; }

				// With knownAttributes, a candidate stays only if some known attribute's value
				// equals the URI of the element's first xmlns declaration; an element without
				// declarations stays.
				if( knownAttributes != null ) {
					// verify that the element's first xmlns override is already in the output
					// ex. <local:MyCustomThing .../> => xmlns:local must already be at top of matching element in the output

					foreach( XAttribute attribute in enew.Attributes() ) {
						if( attribute.IsNamespaceDeclaration ) {
							required = null != knownAttributes.FirstOrDefault( item => item.Value == attribute.Value );
							break;
						}
					}

					if( !required ) { continue; }
				}

				// The Has lookup uses ThemeDeviceProfile itself, not the runtime type. Where a
				// Boolean Has{Name} exists, its value decides for candidates that passed the
				// namespace check.
				System.Reflection.PropertyInfo boolProp = typeof( ThemeDeviceProfile ).GetProperty( string.Format( "Has{0}", prop.Name ) );

				if( boolProp != null && boolProp.PropertyType == typeof( Boolean ) ) {
					required = ( Boolean ) boolProp.GetValue( deviceProfile );
				}

				if( !required ) { continue; }

				Boolean setDefault = false;

				// setDefault comes from a Use{Name}Default property on the runtime type cast to
				// Boolean, or otherwise from whether the value is null. Use{Name}Default true
				// keeps a fragment element of that key, and false replaces it with the serialized
				// profile value.
				System.Reflection.PropertyInfo propDefault = deviceProfile.GetType().GetProperty( string.Format( "Use{0}Default", prop.Name ) );
				if( propDefault != null )
					setDefault = ( Boolean ) propDefault.GetValue( deviceProfile, null );
				else
					setDefault = prop.GetValue( deviceProfile, null ) == null;

				Pair pair = elements.FirstOrDefault( p => ( p.First as XAttribute ).Value == prop.Name );

				if( pair == null ) {
					if( enew != null ) {
						pair = new Pair() {
							First = GetAttributeForKey( prop.Name ),
							Second = enew
						};
						elements.Add( pair );
					}
				}
				else if( !setDefault ) {
					if( enew != null ) {
						pair.Second = enew;
					}
				}
			}
		}

		/// <summary>
		/// Serializes the property value with XamlWriter, parses the text back and adds x:Key named
		/// after the property. Any failure, including a null value, returns null so the property is
		/// skipped.
		/// </summary>
		private static XElement GetElementForProperty( System.Reflection.PropertyInfo prop, Object obj ) {
			// build the element without a key name
			// then add the key name on to the root

			try {
				String xmlnsPatch = XamlWriter.Save( prop.GetValue( obj, null ) );
				XElement ret = XElement.Parse( xmlnsPatch );
				ret.Add( GetAttributeForKey( prop.Name ) );

				return ret;
			}
			catch( Exception ) {
				return null;
			}
		}

		/// <summary>
		/// Returns null unless both theme and themeData are given. Each Pair holds a key attribute
		/// in First and the resource element in Second, and lookups compare only the key
		/// attribute's text.
		/// </summary>
		internal static XElement BuildThemeResource( Theme theme, ThemeData themeData, String webHostPath ) {
			XElement root = null;

			if( theme != null && themeData != null ) {

				root = ResourceDictionaryElement;

				// Each list is one bucket of output. Within a bucket, entries keep the position
				// where their key first appeared even when their element is replaced.
				List<Pair> colors = new List<Pair>( 1 );
				List<Pair> solidColorBrushRelated = new List<Pair>( 1 );
				List<Pair> brushes = new List<Pair>( 1 );
				List<Pair> fontResources = new List<Pair>( 1 );
				List<Pair> fonts = new List<Pair>( 1 );
				List<Pair> styles = new List<Pair>( 1 );
				List<Pair> images = new List<Pair>( 1 );
				List<Pair> defaults = new List<Pair>( 1 );

				Pair pairToAdd;

				ThemeDeviceProfile desktopDefaults = themeData.DesktopDefaults;
				List<Pair> desktopDefaultsResources = new List<Pair>( 1 );

				#region Add each fragment's elements

				foreach( Fragment fragment in theme.Fragments ) {
					String fullFilePath = String.Format( "{0}/{1}", webHostPath, fragment.Path );
					XElement incomingElement = XElement.Load( fullFilePath );

					List<Pair> pairCollection = null;

					// Gradients fragments go to solidColorBrushRelated, not brushes, and Other
					// fragments seed the device profile list. Aliases and unlisted types get null
					// and are skipped; aliases are read in a later pass.
					if( fragment.Type == FragmentType.Colors ) pairCollection = colors;
					else if( fragment.Type == FragmentType.Gradients ) pairCollection = solidColorBrushRelated;
					else if( fragment.Type == FragmentType.Fonts ) pairCollection = fonts;
					else if( fragment.Type == FragmentType.Images ) pairCollection = images;
					else if( fragment.Type == FragmentType.Styles ) pairCollection = styles;
					else if( fragment.Type == FragmentType.Brushes ) pairCollection = brushes;
					else if( fragment.Type == FragmentType.Dimensions ) pairCollection = defaults;
					else if( fragment.Type == FragmentType.Other ) pairCollection = desktopDefaultsResources;

					if( null == pairCollection ) { continue; }

					// Root attributes of each fragment, such as xmlns prefixes, are copied to the
					// output root, and a later fragment's attribute of the same name overwrites an
					// earlier one.
					foreach( XAttribute attr in incomingElement.Attributes().Where( a => !IgnorableNamespaces.Contains( ( XNamespace ) a.Value ) ) ) {
						root.SetAttributeValue( attr.Name, attr.Value );
					}

					foreach( Pair pair in GetKeyedElements( incomingElement ) ) {
						// The same key text in a later fragment replaces the element but keeps the
						// earlier position and the earlier key attribute.
						Pair existingPair = pairCollection.FirstOrDefault( item => ( item.First as XAttribute ).Value.Equals( ( pair.First as XAttribute ).Value ) );

						if( null == existingPair ) {
							pairCollection.Add( pair );
						}
						else {
							existingPair.Second = pair.Second;
						}
					}
				}

				#endregion

				#region handle intrinsic theme colors, gradients, fonts and images

				// Theme colors replace fragment colors of the same name or are appended, and
				// gradients do the same in brushes. Colors, Gradients, Fonts and Brushes must be
				// non-null, while null Images and Defaults count as empty.
				foreach( ThemeColor themeColor in themeData.Colors ) {
					pairToAdd = colors.Where( pair => ( pair.First as XAttribute ).Value == themeColor.Name ).FirstOrDefault();

					if( pairToAdd == null ) {
						pairToAdd = new Pair() {
							First = GetAttributeForKey( themeColor.Name ),
							Second = GetElementForThemeColor( themeColor )
						};
						colors.Add( pairToAdd );
					}
					else {
						pairToAdd.Second = GetElementForThemeColor( themeColor );
					}
				}

				foreach( ThemeGradient themeGradient in themeData.Gradients ) {
					pairToAdd = brushes.Where( pair => ( pair.First as XAttribute ).Value == themeGradient.Name ).FirstOrDefault();

					if( pairToAdd == null ) {
						pairToAdd = new Pair() {
							First = GetAttributeForKey( themeGradient.Name ),
							Second = GetElementForThemeGradient( themeGradient )
						};
						brushes.Add( pairToAdd );
					}
					else {
						pairToAdd.Second = GetElementForThemeGradient( themeGradient );
					}
				}

				// Fonts only replace entries a Fonts fragment already defined; a theme font whose
				// name no fragment uses is not added.
				foreach( ThemeFont themeFont in themeData.Fonts ) {
					pairToAdd = fonts.Where( pair => ( pair.First as XAttribute ).Value == themeFont.Name ).FirstOrDefault();

					if( pairToAdd != null ) {
						pairToAdd.Second = GetElementForThemeFont( themeFont );
					}
				}

				foreach( ThemeImage themeImage in themeData.Images ?? new ThemeImage[0] ) {
					pairToAdd = images.Where( pair => ( pair.First as XAttribute ).Value == themeImage.Name ).FirstOrDefault();

					if( pairToAdd == null ) {
						pairToAdd = new Pair() {
							First = GetAttributeForKey( themeImage.Name ),
							Second = GetElementForThemeImage( themeImage )
						};
						images.Add( pairToAdd );
					}
					else {
						pairToAdd.Second = GetElementForThemeImage( themeImage );
					}
				}

				foreach( ThemeDefault themeDefault in themeData.Defaults ?? new ThemeDefault[0] ) {
					pairToAdd = defaults.Where( pair => ( pair.First as XAttribute ).Value == themeDefault.Name ).FirstOrDefault();

					if( pairToAdd == null ) {
						pairToAdd = new Pair() {
							First = GetAttributeForKey( themeDefault.Name ),
							Second = GetElementForThemeDefault( themeDefault )
						};
						defaults.Add( pairToAdd );
					}
					else {
						pairToAdd.Second = GetElementForThemeDefault( themeDefault );
					}
				}

				#endregion

				#region overwrite defaults found in active device profile
				// The root's current attributes are passed as the allowed namespaces. Any
				// exception ends the merge silently, and what was merged before it stays.
				if ( desktopDefaults != null ) {
					try {
						ElementsForDeviceProfile( desktopDefaults, desktopDefaultsResources, root.Attributes() );
					}
					catch {
					}
				}

				// Each default's text is overwritten by the device profile entry with the same
				// key, falling back to the key without dots: Grid.RowHeight falls back to
				// GridRowHeight. SetValue puts the profile element's concatenated text in place of
				// the default's content.
				foreach ( Pair defaultPair in defaults ) {
					String deviceProfileKeyName = ( ( XAttribute ) defaultPair.First ).Value;
					Pair intersectingPair = desktopDefaultsResources.Where( item => (( item.First as XAttribute ).Value ) == deviceProfileKeyName ).FirstOrDefault();
					// look for match; remove "." characters in keyname and evaluate again
					if ( intersectingPair == null ) {
						deviceProfileKeyName = deviceProfileKeyName.Replace( ".", String.Empty );
						intersectingPair = desktopDefaultsResources.Where( item => ( ( item.First as XAttribute ).Value ) == deviceProfileKeyName ).FirstOrDefault();
					}
					if ( intersectingPair != null ) {
						( ( XElement ) defaultPair.Second ).SetValue( ( ( XElement ) intersectingPair.Second ).Value );
					}
				}
				#endregion

				// stage up SolidColorBrushes for use
				foreach( Pair colorPair in colors ) {
					// Each color with a dashed key adds a derived SolidColorBrush after the
					// fragment brushes and theme gradients. The alias and mapping passes look up
					// these S keys when given C keys.
					XElement elem = GetSolidColorBrush( (XElement)colorPair.Second );

					if ( elem != null ) {
						pairToAdd = new Pair() {
							First = elem.Attribute( KeyNamespace + KEY_ATTRIBUTE ),
							Second = elem
						};

						brushes.Add( pairToAdd );
					}
				}

				// Add Font stuff to XML
				if( fonts.Count > 0 ) {
					// Font resources are sys:String and sys:Double elements, so the sys prefix is
					// declared on the root whenever any font exists.
					if ( !root.Attributes().Contains( CoreNamespaceAttribute ) ) root.SetAttributeValue( CoreNamespaceAttribute.Name, CoreNamespaceAttribute.Value );
				}
				foreach( Pair fontPair in fonts ) {
					XElement fontElement = (XElement)fontPair.Second;
					// Each font adds its typed resources and, for labels, a TextBlock style; both
					// merge by key, so a later font with the same key replaces an earlier one.
					XElement[] elements = GenerateFontElements( fontElement );
					XElement style = GetFontStyle( ( XElement ) fontPair.Second );

					foreach( XElement element in elements ) {
						pairToAdd = fontResources.FirstOrDefault( pair => ( pair.First as XAttribute ).Value == element.Attribute( KeyNamespace + KEY_ATTRIBUTE ).Value );

						if( pairToAdd == null ) {
							pairToAdd = new Pair() {
								First = element.Attribute( KeyNamespace + KEY_ATTRIBUTE ),
								Second = element
							};
							fontResources.Add( pairToAdd );
						}
						else {
							pairToAdd.Second = element;
						}
					}

					if( style != null ) {
						pairToAdd = styles.FirstOrDefault( pair => ( pair.First as XAttribute ).Value == style.Attribute( KeyNamespace + KEY_ATTRIBUTE ).Value );

						if( pairToAdd == null ) {
							pairToAdd = new Pair() {
								First = style.Attribute( KeyNamespace + KEY_ATTRIBUTE ),
								Second = style
							};
							// New styles go to the front, so generated TextBlock styles come out
							// in reverse font order ahead of all Styles fragment content.
							styles.Insert( 0, pairToAdd );
						}
						else {
							pairToAdd.Second = style;
						}
					}
				}

				// second pass of sets for aliases
				if( theme != null ) {
					// A target starting with C is rewritten to S, so an alias to C-Primary finds
					// the S-Primary brush. The brush is deep-copied, because the original keeps
					// its own key, and the copy's x:Key is set to the alias. Because brushes
					// grows, a later alias can target an earlier one, and unmatched targets are
					// ignored.
					foreach( Fragment aliasFragment in theme.Fragments.Where( f => f.Type == FragmentType.Aliases ) ) {
						foreach( KeyValuePair<string, string> keyValuePair in GetAliases( aliasFragment ) ) {
							String key = keyValuePair.Value;
							if ( key.StartsWith("C") ) key = "S" + key.Substring(1);
							pairToAdd = brushes.FirstOrDefault( p => ( p.First as XAttribute ).Value.Equals( key ) );

							if( pairToAdd != null && pairToAdd.Second != null ) {
								XAttribute aliasKey = GetAttributeForKey( keyValuePair.Key );

								XElement value = new XElement( ( XElement ) pairToAdd.Second );
								value.Attribute( KeyNamespace + KEY_ATTRIBUTE ).Value = keyValuePair.Key;

								brushes.Add( new Pair() {
									First = aliasKey,
									Second = value
								} );
							}
						}
					}
				}

				if( themeData != null ) {
					foreach( var brush in themeData.Brushes ) {
						// Each mapping publishes a brush copy under Category.Control.Property,
						// e.g. Grid.Header.Background. Color wins over Gradient, and the color
						// gets the same C-to-S rewrite while a gradient name is looked up as is.
						String mappingKeyString = String.Format( "{0}.{1}.{2}", brush.Category, brush.Control, brush.Property );

						pairToAdd = null;

						if( brush.Color != null ) {
							String key = brush.Color;
							if ( key.StartsWith("C") ) key = "S" + key.Substring(1);
							pairToAdd = brushes.FirstOrDefault( p => ( p.First as XAttribute ).Value.Equals( key ) );
						}
						else if( brush.Gradient != null ) {
							pairToAdd = brushes.FirstOrDefault( p => ( p.First as XAttribute ).Value.Equals( brush.Gradient ) );
						}

						if( pairToAdd != null && pairToAdd.Second != null ) {
							XAttribute mappedKey = new XAttribute( KEY_ATTRIBUTE, mappingKeyString );

							XElement value = new XElement( ( XElement ) pairToAdd.Second );
							value.Attribute( KeyNamespace + KEY_ATTRIBUTE ).Value = mappingKeyString;
							// An existing mapping with the same key is replaced in place, so the
							// last mapping for a key wins. A new entry's First is an unprefixed
							// Key attribute used only for these text comparisons.
							Pair existingBrushMap = brushes.Where( p => ( p.First as XAttribute ).Value.Equals( mappingKeyString ) ).FirstOrDefault();
							if( existingBrushMap != null )
								existingBrushMap.Second = value;
							else
								brushes.Add( new Pair() {
									First = mappedKey,
									Second = value
								} );
						}
					}
				}

				#region write all of the sets to the document

				// Colors are written before the brushes that reference them, and font resources
				// before the styles whose setters reference them. Add copies elements still
				// parented to a fragment document instead of moving them.
				foreach( Pair pair in defaults ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in colors ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in solidColorBrushRelated ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in brushes ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in fontResources ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in styles ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in images ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				foreach( Pair pair in desktopDefaultsResources ) {
					pairToAdd = pair;
					root.Add( pairToAdd.Second );
				}

				// AddFirst places the Timestamp string ahead of every other entry.
				root.AddFirst( GenerateThemeTimestamp( themeData.Timestamp ) );
				#endregion
			}

			return root;
		}
		/// <summary>
		/// Shared across calls and filled once with the five font attributes that get typed sys
		/// resources, by whichever of the two font methods runs first.
		/// </summary>
		static Dictionary<String, String> KnownBaseFontAttributesTypes = new Dictionary<string, string>();
	}
}
