/*
 * Declares a tile part with no members of its own beyond a parameterless constructor that calls
 * the AbstractMetroTileSilverPart constructor.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.Tiles
{
    public class TileSimpleHtmlSilverPart : AbstractMetroTileSilverPart
    {
        public TileSimpleHtmlSilverPart()
            : base()
        {
        }
    }
}
