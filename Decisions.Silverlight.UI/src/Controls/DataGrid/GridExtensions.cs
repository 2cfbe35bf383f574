/*
 * Extension methods that read identifying data back from a DataGrid column's Binding: a path
 * string, a field name or a context id. Columns that are not DataGridBoundColumn get null from the
 * column overloads. GetPathFromBinding prefers a string ConverterParameter over the Path, while
 * GetColumnFieldName prefers the Path, so the two can return different strings for the same
 * column.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System;
using TorveNor.Design.Report.Service.Comunication;

namespace Decisions.Silverlight.UI.Controls.DataGrid
{
    public static class GridExtensions
    {
        public static string GetPathFromBinding(this System.Windows.Controls.DataGridColumn column)
        {
            DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
            if (boundColumn == null)
                return null;
            return GetPathFromBinding(boundColumn.Binding as Binding);
        }

        public static string GetPathFromBinding(this Binding columnBinding)
        {
            // A string ConverterParameter wins over Path. For example, Path "Name" with parameter
            // "Customer.Name" returns "Customer.Name".
            if (columnBinding != null && columnBinding.ConverterParameter != null && columnBinding.ConverterParameter is string)
            {
                return (string)columnBinding.ConverterParameter;
            }
            if (columnBinding != null && columnBinding.Path != null)
            {
                return columnBinding.Path.Path;
            }
            return null;
        }

        public static string GetColumnFieldName(this DataGridColumn column)
        {
            DataGridBoundColumn bcolumn = column as DataGridBoundColumn;
            if (bcolumn == null)
                return null;

            string fieldName = null;
            // Each blank or whitespace result falls through to the next source: Path, then a
            // string ConverterParameter, then a string FallbackValue. If all three are blank, the
            // FallbackValue result is returned as is, which may be null or whitespace.
            if (bcolumn.Binding.Path != null)
                fieldName = bcolumn.Binding.Path.Path;
            if (String.IsNullOrWhiteSpace(fieldName))
                fieldName = bcolumn.Binding.ConverterParameter as string;
            if (String.IsNullOrWhiteSpace(fieldName))
                fieldName = bcolumn.Binding.FallbackValue as String;
            return fieldName;
        }

        public static string GetColumnContextId(this DataGridColumn column)
        {
            DataGridBoundColumn bcolumn = column as DataGridBoundColumn;
            if (bcolumn == null)
                return null;

            string contextID = null;
            // The id comes only from a ReportColumnInfo stored as ConverterParameter. Any other
            // parameter, including a string, gives null.
            ReportColumnInfo rci = bcolumn.Binding.ConverterParameter as ReportColumnInfo;
            if (rci != null)
                return rci.ObjectContextID;
            return contextID;
        }
    }
}
