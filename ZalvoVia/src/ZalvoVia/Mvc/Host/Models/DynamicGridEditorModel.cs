/*
 * Carries the state of a dynamic grid editor: context, entity, form, flow and component ids,
 * selected columns and row indexes, inline-edit column details, and sort and group keys.
 * GetDecisionsType turns SerializedTypeName back into a type object on first use. It HTML-decodes
 * the string, then deserializes it as JSON into the defined or native type class chosen by
 * IsDecisionsDefinedType.
 */
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor.Design.Flow.Mapping;
using Newtonsoft.Json;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    public class DynamicGridEditorModel
    {
        /// <summary>
        /// Caches the result of GetDecisionsType. It is filled on the first call and never reset.
        /// </summary>
        private DecisionsType _decisionsType;

        public string EditingContextId { get; set; }

        public string EntityId { get; set; }

        public string ContextIDForProcessedData { get; set; }

        public string ContextIDForFormData { get; set; }

        public string GridInstanceId { get; set; }

        public string[] SelectedColumns { get; set; }

        public string SerializedTypeName { get; set; }

        public bool IsDecisionsDefinedType { get; set; }

        public string EntityIDField { get; set; }

        public string CurrentRowId { get; set; }

        public string FormId { get; set; }

        public string FlowTrackingId { get; set; }

        public string ComponentId { get; set; }

        public string DataGridMode { get; set; }

        /// <summary>
        /// Null until set.
        /// </summary>
        public int[] SelectedRowIndexs { get; set; }

        public bool IsInlineEdit { get; set; }

        public string EditingColumnName { get; set; }
        public string EditingColumnValue { get; set; }

        public string SortBy { get; set; }
        public string GroupBy { get; set; }

        public DecisionsType GetDecisionsType()
        {
            // Only the first call deserializes. Changing SerializedTypeName or
            // IsDecisionsDefinedType afterwards does not change the cached result.
            if (_decisionsType == null)
            {
                if (IsDecisionsDefinedType)
                {
                    // The string is HTML-decoded first, so JSON whose quotes were HTML-encoded can
                    // be parsed.
                    _decisionsType = JsonConvert.DeserializeObject<DecisionsDefinedType>(HttpUtility.HtmlDecode(SerializedTypeName));
                }
                else
                {
                    _decisionsType = JsonConvert.DeserializeObject<DecisionsNativeType>(HttpUtility.HtmlDecode(SerializedTypeName));
                }
            }
            return _decisionsType;
        }
    }
}
