/*
 * Defines a fixed column layout for a report-style folder listing as one static array of
 * ReportColumnInfo, which callers read directly. Each column sets a FieldName, a title, a width
 * and a .NET type name, plus sort, group and visibility flags. The array and its elements are
 * shared by every reader of the class, so changing an entry at runtime changes it for all later
 * users.
 */
using TorveNor.Design.Report;
using TorveNor.Design.Report.Service.Comunication;
using System;
using System.Web;

namespace ZalvoVia.Mvc.Host.Models
{
    /// <summary>
    /// Static class with no methods; its only member is the Columns field.
    /// </summary>
    public static class FolderData
    {
        /// <summary>
        /// Nine columns in display order. Sorting is allowed on all but Id, State and Hidden, and
        /// grouping on all but Id and Hidden. ModifiedDate and CreatedOn carry DateTime, Hidden
        /// carries bool and the rest carry string. Widths are 100 except ModifiedBy, CreatedBy,
        /// State and Hidden, which are 50. Every column starts with SortOrder.Unset, left alignment
        /// and no wrapping.
        /// </summary>
        public static ReportColumnInfo[] Columns = new ReportColumnInfo[]
        {
            new ReportColumnInfo()
            {
                // Id has IsVisible false, while the Hidden column has IsVisible true with IsHidden
                // also set. The two flags are independent properties, so code reading one must not
                // assume the value of the other.
                Title = "Id",
                FieldName = "Id",
                Alignment = TextAlignment.Left,
                AllowSort = false,
                SortingOrder = SortOrder.Unset,
                AllowGroup = false,
                Width = 100D,
                FullTypeName = typeof(string).FullName,
                IsVisible = false,
                Wrapping = TextWrapping.NoWrap,
            },
            new ReportColumnInfo()
            {
                Title = "Entity Name",
                FieldName = "EntityName",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 100D,
                FullTypeName = typeof(string).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "Last Saved By",
                FieldName = "ModifiedBy",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 50D,
                FullTypeName = typeof(string).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "Last Saved On",
                FieldName = "ModifiedDate",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 100D,
                FullTypeName = typeof(DateTime).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "Created By",
                FieldName = "CreatedBy",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 50D,
                FullTypeName = typeof(string).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "Created On",
                FieldName = "CreatedOn",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 100D,
                FullTypeName = typeof(DateTime).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,
            },
            new ReportColumnInfo()
            {
                Title = "Short Type Name",
                FieldName = "ShortTypeName",
                Alignment = TextAlignment.Left,
                AllowSort = true,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 100D,
                FullTypeName = typeof(string).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "State",
                FieldName = "State",
                Alignment = TextAlignment.Left,
                AllowSort = false,
                SortingOrder = SortOrder.Unset,
                AllowGroup = true,
                Width = 50D,
                FullTypeName = typeof(string).FullName,
                IsVisible = true,
                Wrapping = TextWrapping.NoWrap,

            },
            new ReportColumnInfo()
            {
                Title = "Hidden",
                FieldName = "Hidden",
                Alignment = TextAlignment.Left,
                AllowSort = false,
                SortingOrder = SortOrder.Unset,
                AllowGroup = false,
                Width = 50D,
                FullTypeName = typeof(bool).FullName,
                IsVisible = true,
                IsHidden = true,
                Wrapping = TextWrapping.NoWrap,

            }
        };
    }
}
