using System.Collections.Generic;
using System.Linq;
using System.Text;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class DesignerHeaderModel
    {
        /// <summary>
        /// The name of the item that the user is editing
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This determines if the user is allowed to save. This would be false if the user was viewing a historical item, or didn't have write permission.
        /// </summary>
        public bool CanSave { get; set; }

        /// <summary>
        /// Describes the kind of element being edited.
        /// </summary>
        public ElementType ElementAttribute { get; set; }

        public bool CanClose { get; set; }

        public bool IsOpenInLayer { get; set; }

        public List<ViewPageModel> Pages { get; set; }
        
        /// <summary>
        /// Joins each page's value with ":~:", with no separator after the last one. Two pages give
        /// "a|~|b|~|c:~:d|~|e|~|f". A null or empty page list gives an empty string.
        /// </summary>
        public string GetPagesParams()
        {
            if (Pages == null || !Pages.Any())
            {
                return string.Empty;
            }
            var builder = new StringBuilder();
            var count = Pages.Count;
            for (var i = 0; i < count; i++)
            {
                var page = Pages[i];
                builder.Append(page.GetValue());
                if (i + 1 != count)
                {
                    builder.Append(":~:");
                }
            }
            return builder.ToString();
        }
    }
}
