/*
 * Describes an expected CSV layout as a column count plus rules for each column: whether nulls are
 * allowed, a default value for nulls, the expected type and the column index.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models 
{
    public class ValidationDescriptionModel
    {
        public int ColumnsExpected {get; set;}
		public List<ColumnValidatorModel> Validators { get; set; }
    }

    public class ColumnValidatorModel
    {
        public bool NullsAllowed { get; set; }
		public string DefaultValueIfNull { get; set; }
		public CSVValidationType TypeExpected { get; set; }
		public int Column { get; set; }
    }
}
