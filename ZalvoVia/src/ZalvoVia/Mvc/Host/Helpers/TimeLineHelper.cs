/*
 * Builds the folder timeline view model from timeline records, maps timeline image types to icon
 * paths, and pulls the completion percentage out of "Percent Complete Changed to" descriptions.
 * Each model builder makes a new list of new FolderTimeLineItem objects, copying the fields one by
 * one, and only the FolderTimelineData overload HTML-encodes descriptions. Every member is static
 * and no state is shared, so the methods can be called in any order.
 */
using ZalvoVia.Mvc.Host.Models;
using ZalvoVia.Mvc.Host.Models.Folder;
using System.Collections.Generic;
using System.Web;

namespace ZalvoVia.Mvc.Host.Helpers
{
    public static class TimeLineHelper
    {
        /// <summary>
        /// Reads up to three characters after the marker. "Percent Complete Changed to 75%" reads
        /// "75%", fails, then retries "75". Returns 0 if the marker is missing or nothing parses.
        /// </summary>
        public static int GetPercentageValueFormString(string description)
        {
            int value = 0;
            // The description must be non-null, because Contains is called on it directly.
            if (description.Contains("Percent Complete Changed to "))
            {
                // IndexOf finds the first occurrence, so a repeated marker reads the value after
                // the first one.
                int pos = description.IndexOf("Percent Complete Changed to ", System.StringComparison.Ordinal);
                int start = pos + "Percent Complete Changed to ".Length;
                // Math.Min stops Substring from running past the end: a marker at the very end
                // gives an empty string, which fails to parse and leaves 0.
                string result = description.Substring(start, System.Math.Min(3, description.Length - start));
                // A failed TryParse sets value to 0. The length check skips the retries for
                // one-character results, so "%" returns 0. For example, "5%" fails here, "5%"
                // fails again at two characters, and then "5" parses. "100" parses on the first
                // try.
                if (!int.TryParse(result, out value) && result.Length >= 2)
                {
                    if (!int.TryParse(result.Substring(0, 2), out value))
                    {
                        int.TryParse(result.Substring(0, 1), out value);
                    }
                }
            }
            return value;
        }

        public static FolderTimeLineDataModel GetFolderTimeLineDataModel(FolderTimeLineItem[] itemsList)
        {
            // Items are copied into new instances, so changes to the model do not touch the input
            // array's objects. An empty array gives an empty list.
            var dataModel = new FolderTimeLineDataModel();
            dataModel.items = new List<FolderTimeLineItem>();
            foreach (var folderTimeLineItem in itemsList)
            {
                dataModel.items.Add(new FolderTimeLineItem()
                {
                    EntityId = folderTimeLineItem.EntityId,
                    FullTypeName = folderTimeLineItem.FullTypeName,
                    CreatedBy = folderTimeLineItem.CreatedBy,
                    CreatedOnDate = folderTimeLineItem.CreatedOnDate,
                    Description = folderTimeLineItem.Description,
                    IsHidden = folderTimeLineItem.IsHidden,
                    ShortTypeName = folderTimeLineItem.ShortTypeName,
                    Percentage = folderTimeLineItem.Percentage,
                    ImageType = folderTimeLineItem.ImageType
                });
            }
            return dataModel;
        }
        /// <summary>
        /// Unlike the other overload, descriptions are HTML-encoded here.
        /// </summary>
        public static FolderTimeLineDataModel GetFolderTimeLineDataModel(FolderTimelineData[] itemsList)
        {
            var dataModel = new FolderTimeLineDataModel();
            dataModel.items = new List<FolderTimeLineItem>();
            foreach (var folderTimeLineItem in itemsList)
            {
                dataModel.items.Add(new FolderTimeLineItem()
                {
                    EntityId = folderTimeLineItem.EntityId,
                    FullTypeName = folderTimeLineItem.FullTypeName,
                    CreatedBy = folderTimeLineItem.CreatedBy,
                    CreatedOnDate = folderTimeLineItem.CreatedOnDate,
                    Description = HttpUtility.HtmlEncode(folderTimeLineItem.Description),
                    IsHidden = folderTimeLineItem.IsHidden,
                    ShortTypeName = folderTimeLineItem.ShortTypeName,
                    Percentage = folderTimeLineItem.Percentage,
                    ImageType = folderTimeLineItem.ImageType
                });
            }
            return dataModel;
        }

        /// <summary>
        /// Unlisted image types get the generic info image.
        /// </summary>
        public static string GetImage(FolderTimelineImageType type)
        {
            // Returned for any value not listed below, including numeric casts that match no named
            // member.
            var defaultImage = "/Content/Images/TimeLine/type-info.png";
            switch (type)
            {
                case FolderTimelineImageType.Current: return "/Content/Images/TimeLine/type-task_current.png";
                case FolderTimelineImageType.Late: return "/Content/Images/TimeLine/type-task_late.png";
                case FolderTimelineImageType.Pending: return "/Content/Images/TimeLine/type-task_pending.png";
                case FolderTimelineImageType.Completed: return "/Content/Images/TimeLine/type-task_completed.png";
                case FolderTimelineImageType.Comment: return "/Content/Images/TimeLine/type-comment.png";
                case FolderTimelineImageType.Document: return "/Content/Images/TimeLine/type-document.png";
                case FolderTimelineImageType.StateChange: return "/Content/Images/TimeLine/type-state_change.png";
                default: return defaultImage;
            }
        }
    }
}
