/*
 * Holds a public list of untyped objects, which starts empty rather than null.
 */
using System.Collections.Generic;
using System.Web;
using TorveNor.ServiceLayer;

namespace Welnotec.Components
{
    public class SilverDynamicDataGridControl
    {
        public List<object> gridDataSource = new List<object>();
    }

}
