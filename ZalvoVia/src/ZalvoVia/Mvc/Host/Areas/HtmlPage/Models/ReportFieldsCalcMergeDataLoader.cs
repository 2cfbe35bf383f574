using System.Linq;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Utilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Merge data loader that loads report event specified fields with support of calculated values.
    /// </summary>
    public class ReportFieldsCalcMergeDataLoader : ReportFieldsMergeDataLoader, IMergeCalculatedDataLoader
    {
        /// <summary>
        /// Creates a new instance of <see cref="ReportFieldsCalcMergeDataLoader"/> class.
        /// </summary>
        /// <param name="context">Report context.</param>
        public ReportFieldsCalcMergeDataLoader(DesignReportContext context) : base(context) { }

        /// <summary>
        /// Loads names of supported calculated fields.
        /// </summary>
        /// <returns>Names of supported calculated fields.</returns>
        public string[] LoadCalculateData()
        {
	        // With no context, preview or inline field list, the result is an empty array rather
	        // than null, so callers can enumerate it directly.
	        if (Context != null && Context.Preview != null && Context.Preview.InlineFields != null)
	        {
	            ReportFieldInfo[] fields = Context.Preview.InlineFields;
	            
	            // Filtering is skipped for an empty list, and when RestrictTypes is off every
	            // inline field is returned whatever its type.
	            if (RestrictTypes && !ArrayUtilities.IsEmpty(fields))
	            {
	                // The allow list is matched against the native type's full name, so
	                // AllowedTypes has to hold values of the kind Type.FullName returns.
	                fields = fields.Where(f => IsTypeAllowed(f.DecisionsType.ToNativeType().FullName)).ToArray();
	            }

	            return fields.Select(f => f.FieldName).ToArray();
	        }
	        return new string[0];
        }

        /// <summary>
        /// Determines if merge data fields contains field with the specified path.
        /// </summary>
        /// <param name="fieldName">Path of the field to find.</param>
        /// <returns>True if field exists, otherwise false.</returns>
        internal override bool HasField(string fieldName)
        {
            // Search between report event predefined fields.
            if (base.HasField(fieldName))
                return true;

            // Search between calculated fields if any.
            if (Context != null && Context.Preview != null && Context.Preview.InlineFields != null && Context.Preview.InlineFields.Any(c => c.FieldName == fieldName))
                return true;

            // Only a FieldName that matches exactly counts; a near-match such as one that differs
            // in case is not found.
            return false;
        }

        /// <summary>
        /// Get label for merge field with the specified field path.
        /// </summary>
        /// <param name="path">Field path.</param>
        /// <returns>Merge field label or null if merge field label is not found.</returns>
        public override string GetLabel(string path)
        {
            // Try to get value from report event predefined fields.
            string value = base.GetLabel(path);
            // A base label that is empty or only whitespace is treated as missing, and the lookup
            // falls through to the calculated fields.
            if (string.IsNullOrWhiteSpace(value) == false)
                return value;

            // Try to get value from calculated fields if any.
            if (Context != null && Context.Preview != null && Context.Preview.InlineFields != null)
            {
                // When several inline fields share a name, the first one's display name is the one
                // used.
                ReportFieldInfo field = Context.Preview.InlineFields.FirstOrDefault(f => f.FieldName == path);
                if (field != null)
                    return field.DisplayName;
            }

            return null;
        }
    }
}
