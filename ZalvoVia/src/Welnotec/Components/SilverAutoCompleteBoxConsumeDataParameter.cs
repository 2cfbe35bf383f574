/*
 * Carries an untyped item source, an untyped value to select and a separate public boolean flag;
 * nothing in this class links the flag to that value.
 */
using System.Web;
using TorveNor.ServiceLayer;

namespace Welnotec.Components
{
    public class SilverAutoCompleteBoxConsumeDataParameter
    {

        public bool IsSetSelectedValue;

        public object ItemSource { get; set; }

        public object SetSelectedValue { get; set; }

        public SilverAutoCompleteBoxConsumeDataParameter()
        {
        }
    }
}
