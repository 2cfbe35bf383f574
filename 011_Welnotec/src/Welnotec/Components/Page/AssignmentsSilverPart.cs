/*
 * A SilverPart subclass with only an empty public constructor; all its behaviour comes from
 * SilverPart.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.Properties.Attributes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Welnotec.Designers.Forms.Editors;

namespace Welnotec.Components.Page
{
    public class AssignmentsSilverPart : SilverPart
    {
        public AssignmentsSilverPart()
        {

        }
    }
}
