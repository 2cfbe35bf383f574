/*
 * Holds a button's content string and two independent visibility flags, with no behaviour.
 */
using System.Web;

namespace Welnotec.Components
{
    public class ButtonControl
    {
        public string Content { get; set; }
        public bool Visibility { get; set; }
        public bool ConsiderVisibility { get; set; }
    }

}
