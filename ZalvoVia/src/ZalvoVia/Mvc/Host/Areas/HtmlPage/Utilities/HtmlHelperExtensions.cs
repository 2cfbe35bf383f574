/*
 * Turns designer form settings into HTML and CSS text for MVC views. A grid layout is flattened
 * into rows of cells that are empty, taken or hold a child. Images become a source URL, either a
 * direct URL or a loader URL for bytes placed in ImagesCache, and are sized to fit a requested
 * box. Designer colors become hex, SVG or CSS style text, with an alpha in 0..255 scaled to a 0..1
 * opacity. Date and time pickers are built as nested TagBuilder markup with ids taken from the
 * model's InstanceId. Image, document and assignment lookups call service clients with the current
 * user context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Assignments;
using TorveNor.ServiceLayer.Services.Document;
using TorveNor.ServiceLayer.Services.Image;
using Welnotec.Designers.Forms.Containers;



namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities
{
    /// <summary>
    /// Static class helper methods to render silverlight controls as per the 
    /// designer configurations in MVC/View context.
    /// </summary>
    public static class HtmlHelperExtensions
    {
        #region SortGridChildInfo

        /// <summary>
        /// Returns rows of cells, indexed [row][column], for a columns-by-rows layout. A child's
        /// anchor cell holds the child, the other cells its RowSpan and ColumnSpan cover hold
        /// "taken", and unused cells hold "empty". Spans of zero or less count as one. Example: in
        /// a 3x1 grid, a child at column 1 with ColumnSpan 2 gives ["empty", child, "taken"].
        /// </summary>
        public static List<List<object>> SortGridChildren(
            this HtmlHelper html,
            IEnumerable<SilverGridChildInfo> children,
            int columns,
            int rows)
        {
            // The array is indexed [column, row], so GetUpperBound(0) is the last column and
            // GetUpperBound(1) is the last row.
            var grid = new object[columns, rows];

            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    grid[x, y] = null;
                }
            }
            // Children are placed in input order, so where spans or anchors overlap, a later child
            // overwrites what earlier ones wrote.
            foreach (var child in children)
            {
                for (int y = 0; y < Math.Max(1, child.RowSpan); y++)
                {
                    for (int x = 0; x < Math.Max(1, child.ColumnSpan); x++)
                    {
                        // Covered cells past the right or bottom edge are skipped, so a span that
                        // overhangs the grid is clipped instead of indexing out of range.
                        if (x + child.Column > grid.GetUpperBound(0) ||
                           y + child.Row > grid.GetUpperBound(1))
                        {
                            continue;
                        }
                        grid[x + child.Column, y + child.Row] = "taken";
                    }
                }
                // The anchor is written after the span loop and replaces the "taken" mark just put
                // there. A child whose anchor lies outside the grid does not appear in the result.
                if (grid.GetUpperBound(0) >= child.Column &&
                    grid.GetUpperBound(1) >= child.Row)
                {
                    grid[child.Column, child.Row] = child;
                }

            }


            var childrenRatio = new List<List<object>>();
            for (int y = 0; y < rows; y++)
            {
                var row = new List<object>();
                for (int x = 0; x < columns; x++)
                {
                    // This compares object references. It matches because the stored marker is the
                    // same interned literal as the one tested here. Any other non-null content is
                    // a child and is passed through as is.
                    if (grid[x, y] == "taken")
                    {
                        row.Add("taken");
                    }
                    else if (grid[x, y] == null)
                    {
                        row.Add("empty");
                    }
                    else
                    {
                        row.Add(grid[x, y]);
                    }
                }
                childrenRatio.Add(row);
            }

            return childrenRatio;
        }

        #endregion

        #region Image Preview

        /// <summary>
        /// Returns an image source for a view. Url images give their stored URL. Images whose bytes
        /// come from RawData, the image service or a document rendered as PNG give a loader URL. A
        /// null imageInfo, an unlisted type, or a missing id, URL or data gives an empty string.
        /// </summary>
        public static string GetImage(this HtmlHelper html, ImageInfo imageInfo)
        {
            string imageFullPath = string.Empty;
            if (imageInfo != null)
            {
                switch (imageInfo.ImageType)
                {
                    case ImageInfoType.BinaryData:
                        if (imageInfo.RawData != null && imageInfo.RawData.Length > 0)
                        {
                            return GenerateControllerImageLoaderUrl(imageInfo.RawData);
                        }
                        break;
                    case ImageInfoType.Url:
                        if (!string.IsNullOrWhiteSpace(imageInfo.ImageUrl))
                        {
                            imageFullPath = imageInfo.ImageUrl;
                        }
                        break;
                    case ImageInfoType.DesignerEmbedded:
                        if (!string.IsNullOrWhiteSpace(imageInfo.ImageId))
                        {
                            // Embedded designer images are fetched by id under the current user's
                            // context, and the bytes are cached as the service returns them.
                            ImageServiceClient imageService = new ImageServiceClient();
                            byte[] imageInBytes = imageService.GetStoredImageById(Security.ContextHolder.GetCurrentUserContext(), imageInfo.ImageId);
                            return GenerateControllerImageLoaderUrl(imageInBytes);
                        }
                        break;
                    case ImageInfoType.DocumentData: // pulled from document in submission
                        if (!string.IsNullOrWhiteSpace(imageInfo.DocumentId))
                        {
                            // The document service returns the document as PNG, and only its
                            // Contents bytes are cached.
                            var documentService = new DocumentServiceClient();
                            var imageInBytes = documentService.GetDocumentDataAsPng(Security.ContextHolder.GetCurrentUserContext(), imageInfo.DocumentId).Contents;
                            return GenerateControllerImageLoaderUrl(imageInBytes);
                        }
                        break;
                }
            }
            return imageFullPath;
        }

        /// <summary>
        /// Stores the bytes in ImagesCache under "PreviewImg_" plus a new 32-character GUID with no
        /// hyphens. It returns a LoadImageControlImage action URL on the internal portal base URL
        /// that carries only the bare key. Each call makes a new cache entry, even for identical
        /// bytes.
        /// </summary>
        private static string GenerateControllerImageLoaderUrl(byte[] imageByteArr)
        {
            // add the image to an in-memory cache and generate a reference to the image loader Action that will load in the handler for that loader lookup, the LoadImage action
            var key = System.Guid.NewGuid().ToString().Replace("-", "");
            ImagesCache.StoreValue("PreviewImg_" + key, imageByteArr);
            return string.Format("{0}/Action/LoadImageControlImage/?id={1}", Helpers.Helpers.GetInternalPortalBaseURL(), key);
        }
        #endregion

        #region Convert Colors
        //Strips the alpha from the colorname when sent as hex.
        public static string GetSixDigitHexColor(this HtmlHelper html, string colorName)
        {
            // Only an eight-digit "#AARRGGBB" value is shortened; six-digit values, names, and
            // strings whose eight characters after '#' are not all hex come back unchanged. Null
            // or empty input gives an empty string.
            if (!string.IsNullOrEmpty(colorName))
            {
                if (colorName.Contains("#") && colorName.Length == 9)
                {
                    int n;
                    // Parsing the eight digits as hex is the check that the string really is a hex
                    // color before the alpha pair is cut.
                    bool isNumeric = int.TryParse(colorName.Remove(0, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n);
                    if (isNumeric)
                    {
                        // Removing two characters at index 1 cuts the alpha pair that follows '#',
                        // so "#80FF0000" becomes "#FF0000".
                        colorName = colorName.Remove(1, 2);
                    }
                }
            }
            else
            {
                colorName = string.Empty;
            }
            return colorName;
        }
        /// <summary>
        /// Output is rgba with alpha scaled to 0..1, for example "#80FF0000" gives
        /// "rgba(255,0,0,0.50196...)". The alpha uses the invariant number format.
        /// </summary>
        public static string GetRGBAColorForGradient(string colorName)
        {
            if (!string.IsNullOrEmpty(colorName))
            {
                // FromHtml also accepts named colors such as "Red"; a fully opaque color like that
                // gives alpha 1.
                Color color = ColorTranslator.FromHtml(colorName);
                const double div = 1.0 / 255.0;
                var alpha = div * color.A;
                colorName = string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", color.R, color.G, color.B, alpha);
            }
            else
            {
                colorName = string.Empty;
            }
            return colorName;
        }

        /// <summary>
        /// Returns "color; opacity:x;" text for a label color, where x is LabelColor.Opacity scaled
        /// from 0..255 to 0..1. IE requests also get an alpha filter in percent. attributes and its
        /// LabelColor must not be null. Opacity is only scaled when the color is a nine-character
        /// '#' value; for any other color it stays 1.
        /// </summary>
        public static string GetSixDigitHexColorWithOpacity(this HtmlHelper html, Decisions.Silverlight.UI.Utilities.LabelAttributes attributes)
        {
            string colorName = attributes.LabelColor.ColorName;
            double opacity = 1;
            int n;
            bool isNumeric;

            if (!string.IsNullOrEmpty(colorName))
            {
                if (colorName.Contains("#") && colorName.Length == 9)
                {
                    isNumeric = int.TryParse(colorName.Remove(0, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out n);
                    if (isNumeric)
                    {
                        colorName = colorName.Remove(1, 2);
                    }
                    // This runs whether or not the hex check passed. Example: Opacity 128 gives
                    // 128 / 255 = 0.50196..., and the alpha digits in the hex string play no part
                    // in this value.
                    opacity = 1 / 255.0 * (attributes.LabelColor.Opacity);

                }

            }
            else
            {
                colorName = string.Empty;
            }
            string filterString = string.Empty;
            // With epsilon 0, any opacity other than exactly 1 adds a filter, for example "filter:
            // alpha(opacity=50.196...)" for 0.50196. With opacity 1 the IE output still ends in an
            // empty "; ;" segment.
            if (Helpers.Helpers.IsIEBrowser())
            {
                double epsilon=0.0;
                if (Math.Abs(opacity - 1) > epsilon)
                {
                    filterString = string.Format(CultureInfo.InvariantCulture, "filter: alpha(opacity={0})", opacity * 100);
                }
                return String.Format(CultureInfo.InvariantCulture, "{0}; opacity:{1}; {2};", colorName, opacity, filterString);
            }
            else
            {
                // Example: "#80FF0000" with Opacity 128 gives "#FF0000; opacity:0.50196...;". The
                // invariant culture keeps the decimal separator a dot.
                return String.Format(CultureInfo.InvariantCulture, "{0}; opacity:{1};", colorName, opacity);
            }

        }
        /// <summary>
        /// Wraps a bare color and opacity in LabelAttributes so the hex-with-opacity formatting
        /// above is reused. The result is "#RRGGBB; opacity:x;" text, not an rgba() value.
        /// </summary>
        public static string GetRGBAColor(this HtmlHelper html, string colorName, double opacity)
        {
            Decisions.Silverlight.UI.Utilities.LabelAttributes attributes = new Decisions.Silverlight.UI.Utilities.LabelAttributes
            {
                LabelColor = new Decisions.Silverlight.UI.Utilities.DesignerColor
                {
                    ColorName = colorName,
                    Opacity = opacity
                }
            };
            return GetSixDigitHexColorWithOpacity(html, attributes);
        }

        /// <summary>
        /// Builds an SVG linearGradient element with id "SvgBackColor" and one stop at 100%. Its
        /// stop-opacity is opacity divided by 255, written with two decimals; for example, 128
        /// gives "0.50". Null or empty colorName gives an empty string.
        /// </summary>
        public static string GetColorForSVG(this HtmlHelper html, string colorName, double opacity)
        {
            if (!string.IsNullOrEmpty(colorName))
            {
                string svgString = "<linearGradient y2=\"100%\" x2=\"0%\" y1=\"0%\" x1=\"0%\" id=\"SvgBackColor\">";
                const double div = 1.0 / 255.0;
                var newOpacity = div * opacity;
                if (colorName.Contains("#") && colorName.Length == 9)
                {
                    // For "#AARRGGBB" the alpha pair is skipped, and red, green and blue are read
                    // at indexes 3, 5 and 7. "#80FF0000" with opacity 128 gives stop-color
                    // "rgba(255,0,0,0.50)". Non-hex digits here make Convert.ToInt32 throw a
                    // FormatException.
                    var red = Convert.ToInt32(colorName.Substring(3, 2), 16);
                    var green = Convert.ToInt32(colorName.Substring(5, 2), 16);
                    var blue = Convert.ToInt32(colorName.Substring(7, 2), 16);
                    svgString += string.Format("<stop offset=\"100%\" style=\"stop-color:{0};stop-opacity:{1}\"/>", string.Format("rgba({0},{1},{2},{3})", red, green, blue, newOpacity.ToString("0.00", CultureInfo.InvariantCulture)), newOpacity.ToString("0.00", CultureInfo.InvariantCulture));
                }
                else
                {
                    // Other colors, such as names or six-digit hex, go into stop-color exactly as
                    // given.
                    svgString += string.Format("<stop offset=\"100%\" style=\"stop-color:{0};stop-opacity:{1}\"/>", colorName, newOpacity.ToString("0.00", CultureInfo.InvariantCulture));
                }
                svgString += "</linearGradient>";
                return svgString;
            }

            colorName = string.Empty;
            return colorName;
        }
        #endregion

        #region Date picker/Time Picker
        /// <summary>
        /// DatePicker method.
        /// </summary>
        /// <typeparam name="TModel">ViewModel object class</typeparam>
        /// <param name="htmlHelper">View html helper object</param>
        /// <param name="model">Datepicker model object.</param>
        /// <returns>returns the html markup for text box/Calender.</returns>
        public static MvcHtmlString DecisionsDatePicker<TModel>(this HtmlHelper<TModel> htmlHelper, Host.Models.DatePickerModel model)
        {
            // Renders a "DatepickContainermain" div holding the "field-value" container (id
            // SilverDatePicker_{InstanceId}) and, after it, the calendar div. The container wraps
            // a "silverdatepick-main" div with the icon button followed by the input's wrapper.
            // Each model attribute dictionary is merged before ids are generated, so its values
            // win: GenerateId skips an element that already has an id, and MergeAttribute keeps
            // existing keys.
            if (model == null) throw new ArgumentNullException("model");

            // The icon URL is made absolute on the current request's scheme and host under the
            // application path, so HttpContext.Current must be available.
            var baseUri = new UriBuilder(HttpContext.Current.Request.Url.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped));
            var applicationPath = HttpContext.Current.Request.ApplicationPath ?? "";
            string datePickerImagepath = Path.Combine(applicationPath, "Content/Images/Buttons/Datepicker-icon.png");
            baseUri.Path = datePickerImagepath;

            StringBuilder htmlControllerCombiner = new StringBuilder();

            TagBuilder builderForDateImage = new TagBuilder("img");
            if (model.DatePickerImageDivAttribs != null) builderForDateImage.MergeAttributes(model.DatePickerImageDivAttribs);
            builderForDateImage.GenerateId("divimg_" + model.InstanceId);
            builderForDateImage.MergeAttribute("src", baseUri.Uri.AbsoluteUri);

            TagBuilder builderForDatePickerAction = new TagBuilder("div");
            if (model.DatePickerActionDivAttribs != null) builderForDatePickerAction.MergeAttributes(model.DatePickerActionDivAttribs);
            builderForDatePickerAction.AddCssClass("datePickerActionButton");
            builderForDatePickerAction.AddCssClass("silverdatePickerIcon");
            builderForDatePickerAction.GenerateId("img_" + model.InstanceId);
            builderForDatePickerAction.InnerHtml = builderForDateImage.ToString();

            TagBuilder builderForCalender = new TagBuilder("div");
            if (model.CalenderLoaderDivAttribs != null) builderForCalender.MergeAttributes(model.CalenderLoaderDivAttribs);
            builderForCalender.GenerateId("calendar_" + model.InstanceId);

            TagBuilder builderForTextBox = new TagBuilder("input");
            if (model.DatePickerInputAttribs != null) builderForTextBox.MergeAttributes(model.DatePickerInputAttribs);
            // Because the input attributes were merged first, a "name" or "type" in
            // DatePickerInputAttribs is kept over DataName and "text".
            if (model.DataName != null) builderForTextBox.MergeAttribute("name",model.DataName);
            builderForTextBox.GenerateId("date_" + model.InstanceId);
            builderForTextBox.MergeAttribute("type", "text");
            
            // The value and placeholder attributes are written only for non-empty strings.
            if (!string.IsNullOrEmpty(model.DateValue))
            {
                builderForTextBox.MergeAttribute("value", model.DateValue);
            }
            if (!string.IsNullOrEmpty(model.PlaceHolder))
            {
                builderForTextBox.MergeAttribute("placeholder", model.PlaceHolder);
            }

            TagBuilder builderForTextBoxParentDFiv = new TagBuilder("div");
            if (model.DatePickerInputParentDivAttribs != null) builderForTextBoxParentDFiv.MergeAttributes(model.DatePickerInputParentDivAttribs);
            
            builderForTextBoxParentDFiv.AddCssClass("silverdatepick");
            builderForTextBoxParentDFiv.InnerHtml = builderForTextBox.ToString();

            // Appending a TagBuilder writes its ToString() output, the full element. The same
            // StringBuilder is cleared and reused for each nesting level.
            htmlControllerCombiner.Append(builderForDatePickerAction);
            htmlControllerCombiner.Append(builderForTextBoxParentDFiv);
            
            TagBuilder builderForHolderDiv = new TagBuilder("div");

            
            if (model.DatePickerDivAttribs != null) builderForHolderDiv.MergeAttributes(model.DatePickerDivAttribs);
            builderForHolderDiv.AddCssClass("silverdatepick-main");
            builderForHolderDiv.InnerHtml = htmlControllerCombiner.ToString();


            TagBuilder builderForInputFViewContainer = new TagBuilder("div");

            if(model.FieldValueDivAttrbs!=null) builderForInputFViewContainer.MergeAttributes(model.FieldValueDivAttrbs);
            builderForInputFViewContainer.AddCssClass("field-value");
            builderForInputFViewContainer.AddCssClass("fielddatePicker");
            builderForInputFViewContainer.GenerateId("SilverDatePicker_" + model.InstanceId);
            builderForInputFViewContainer.InnerHtml = builderForHolderDiv.ToString();

            htmlControllerCombiner.Clear();
            htmlControllerCombiner.Append(builderForInputFViewContainer);
            // The calendar div is a sibling placed after the field container, not inside it.
            htmlControllerCombiner.Append(builderForCalender);

            TagBuilder builderParentContainer = new TagBuilder("div");
            if (model.MainDivAttrbs != null) builderParentContainer.MergeAttributes(model.MainDivAttrbs);
            builderParentContainer.AddCssClass("DatepickContainermain");
            builderParentContainer.InnerHtml = htmlControllerCombiner.ToString();
            //render 
            return MvcHtmlString.Create(builderParentContainer.ToString(TagRenderMode.Normal));
        }


        /// <summary>
        /// TimePicker method.
        /// </summary>
        /// <typeparam name="TModel">ViewModel object class</typeparam>
        /// <param name="htmlHelper">View html helper object</param>
        /// <param name="model">Timepicker model object.</param>
        /// <returns>returns the html markup for text box/spinner.</returns>
        public static MvcHtmlString DecisionsTimePicker<TModel>(this HtmlHelper<TModel> htmlHelper, Host.Models.TimePickerModel model)
        {
            // Renders a "field-value" div around a holder with id time-picker-holder-{InstanceId}.
            // The holder contains the error section first, then the picker: a clock icon wrapper,
            // followed by the text input and its up and down spin wrappers. All element ids come
            // from InstanceId. Only the error parent, picker parent and main div attribute
            // dictionaries are merged, and the input gets no value or placeholder.
            if (model == null) throw new ArgumentNullException("model");

            StringBuilder htmlControllerCombiner = new StringBuilder();
            TagBuilder builderForErrorText = new TagBuilder("span");
            builderForErrorText.AddCssClass("ui-timepicker-errortext");
            builderForErrorText.GenerateId("timePickerError_" + model.InstanceId);

            TagBuilder builderForParentDiv = new TagBuilder("div");
            if (model.ErrorParentDivAttrbs != null) builderForParentDiv.MergeAttributes(model.ErrorParentDivAttrbs);
            // The error span is rendered empty, inside a parent classed
            // "ui-timepicker-error-disabled". Both carry ids tied to this instance.
            builderForParentDiv.AddCssClass("ui-timepicker-error-disabled");
            builderForParentDiv.GenerateId("tpErrorParentDiv_" + model.InstanceId);
            builderForParentDiv.InnerHtml = builderForErrorText.ToString();

            TagBuilder builderForParentOfError = new TagBuilder("div");
            builderForParentOfError.AddCssClass("time-picker-error-parent");
            builderForParentOfError.InnerHtml = builderForParentDiv.ToString();
            //END

            //SpinCtrl here
            TagBuilder builderForClock = new TagBuilder("span");
            builderForClock.AddCssClass("SilverTimePickerClock");
            builderForClock.GenerateId("clock_" + model.InstanceId);

            TagBuilder builderForClockParentDiv = new TagBuilder("div");
            builderForClockParentDiv.AddCssClass("time-picker-image-parent");
            builderForClockParentDiv.InnerHtml = builderForClock.ToString();

            //INput, Placeholder and value labels etc..
            TagBuilder builderForTextBox = new TagBuilder("input");
            builderForTextBox.MergeAttribute("type", "text");
            // No model attribute dictionary is merged into the time input; only DataName is
            // applied, as its name.
            if (model.DataName != null) builderForTextBox.MergeAttribute("name",model.DataName);
            builderForTextBox.GenerateId("time_" + model.InstanceId);
            
            TagBuilder builderForTextBoxParent = new TagBuilder("div");
            builderForTextBoxParent.AddCssClass("FInp-D");
            builderForTextBoxParent.InnerHtml = builderForTextBox.ToString();
            //END


            // Spin up down implementation
            TagBuilder builderSpinUp = new TagBuilder("span");
            builderSpinUp.AddCssClass("arrowt-n");
            builderSpinUp.GenerateId("upArrow_" + model.InstanceId);
            TagBuilder builderSpinDown = new TagBuilder("span");
            builderSpinDown.AddCssClass("arrowt-s");
            builderSpinDown.GenerateId("downArrow_" + model.InstanceId);

            TagBuilder builderForSpinownDiv = new TagBuilder("div");
            builderForSpinownDiv.AddCssClass("CATB");
            builderForSpinownDiv.AddCssClass("Display_In_Center_Of_Div");
            builderForSpinownDiv.AddCssClass("SilverTimePicker");
            builderForSpinownDiv.InnerHtml = builderSpinDown.ToString();

            TagBuilder builderSpinParentDiv = new TagBuilder("div");
            builderSpinParentDiv.AddCssClass("CATB");
            builderSpinParentDiv.AddCssClass("Display_In_Center_Of_Div");
            builderSpinParentDiv.AddCssClass("SilverTimePicker");
            builderSpinParentDiv.InnerHtml = builderSpinUp.ToString();

            TagBuilder builderForInnerSpinWrapper = new TagBuilder("div");
            builderForInnerSpinWrapper.AddCssClass("SInp-D");
            htmlControllerCombiner.Clear();
            // The up-arrow wrapper is appended before the down-arrow wrapper, so up comes first in
            // the markup.
            htmlControllerCombiner.Append(builderSpinParentDiv);
            htmlControllerCombiner.Append(builderForSpinownDiv);
            builderForInnerSpinWrapper.InnerHtml = htmlControllerCombiner.ToString();

            TagBuilder builderForMainSpinWrapper = new TagBuilder("div");
            builderForMainSpinWrapper.AddCssClass("SilverTimePicker");
            htmlControllerCombiner.Clear();
            htmlControllerCombiner.Append(builderForTextBoxParent);
            htmlControllerCombiner.Append(builderForInnerSpinWrapper);

            builderForMainSpinWrapper.InnerHtml = htmlControllerCombiner.ToString();


            //Added parent div container for timepicker 
            TagBuilder builderParentForTimePicker = new TagBuilder("div");
            if (model.TimePickerParentDIvAttribs != null) builderParentForTimePicker.MergeAttributes(model.TimePickerParentDIvAttribs);
            builderParentForTimePicker.AddCssClass("parentForTimePicker");
            builderParentForTimePicker.GenerateId("parentForTimePicker_" + model.InstanceId);
            htmlControllerCombiner.Clear();
            // builderForClockParentDiv is the clock icon wrapper, which is different from
            // builderSpinParentDiv, the up-arrow wrapper.
            htmlControllerCombiner.Append(builderForClockParentDiv);
            htmlControllerCombiner.Append(builderForMainSpinWrapper);
            builderParentForTimePicker.InnerHtml = htmlControllerCombiner.ToString();

            // The outermost holder takes no model attributes; MainDivAttrbs go on the
            // "field-value" container around it.
            TagBuilder builderOutterMost = new TagBuilder("div");
            htmlControllerCombiner.Clear();
            htmlControllerCombiner.Append(builderForParentOfError);
            htmlControllerCombiner.Append(builderParentForTimePicker);
            builderOutterMost.GenerateId("time-picker-holder-" + model.InstanceId);
            builderOutterMost.InnerHtml = htmlControllerCombiner.ToString();

            TagBuilder builderParentContainer = new TagBuilder("div");

            if (model.MainDivAttrbs != null) builderParentContainer.MergeAttributes(model.MainDivAttrbs);
            builderParentContainer.AddCssClass("field-value");
            builderParentContainer.InnerHtml = builderOutterMost.ToString();

            //render 
            return MvcHtmlString.Create(builderParentContainer.ToString(TagRenderMode.Normal));
        }

        #endregion

        #region Image Size

        /// <summary>
        /// Set the image size(width/height) while rendering
        /// </summary>
        /// <param name="html"></param>
        /// <param name="imageInfo"></param>
        /// <param name="requestedWidth"></param>
        /// <param name="requestedHeight"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        public static Size GetImageDimension(this HtmlHelper html, ImageInfo imageInfo, int requestedWidth, int requestedHeight, byte[] image = null)
        {
            // Returns the requested width and height unless image bytes can be obtained; when they
            // can, GetImageSize fits the image into that box. The image argument is used only when
            // imageInfo is null.
            var imageSize = new Size(requestedWidth, requestedHeight);
            if (imageInfo != null)
            {
                var imageBytes = new byte[0];
                switch (imageInfo.ImageType)
                {
                    case ImageInfoType.BinaryData:
                        if (imageInfo.RawData != null && imageInfo.RawData.Length > 0)
                        {
                            imageSize = GetImageSize(imageInfo.RawData, requestedWidth, requestedHeight);
                        }

                        break;
                    case ImageInfoType.Url:

                        if (!string.IsNullOrWhiteSpace(imageInfo.ImageUrl))
                        {
                            // Url images are downloaded during rendering through the default
                            // proxy. A WebException falls back to the requested size. Other
                            // failures, such as bytes Image.FromStream cannot read, are not caught
                            // here.
                            using (WebClient webclient = new WebClient())
                            {
                                try
                                {
                                    webclient.Proxy = WebRequest.DefaultWebProxy;
                                    imageBytes = webclient.DownloadData(imageInfo.ImageUrl);
                                    imageSize = GetImageSize(imageBytes, requestedWidth, requestedHeight);
                                }
                                catch (WebException)
                                {
                                    imageSize = new Size(requestedWidth, requestedHeight);
                                }
                            }
                        }
                        break;
                    case ImageInfoType.DesignerEmbedded:
                        if (!string.IsNullOrWhiteSpace(imageInfo.ImageId))
                        {
                            ImageServiceClient imageService = new ImageServiceClient();
                            // Embedded and document images are fetched from their services under
                            // the current user context, the same lookups GetImage makes.
                            imageBytes = imageService.GetStoredImageById(Security.ContextHolder.GetCurrentUserContext(), imageInfo.ImageId);
                            imageSize = GetImageSize(imageBytes, requestedWidth, requestedHeight);
                        }
                        break;
                    case ImageInfoType.DocumentData: // pulled from document in submission
                        if (!string.IsNullOrWhiteSpace(imageInfo.DocumentId))
                        {
                            var documentService = new DocumentServiceClient();
                            imageBytes = documentService.GetDocumentDataAsPng(Security.ContextHolder.GetCurrentUserContext(), imageInfo.DocumentId).Contents;
                            imageSize = GetImageSize(imageBytes, requestedWidth, requestedHeight);
                        }

                        break;

                }
            }
            else
            {
                if (image != null)
                {
                    imageSize = GetImageSize(image, requestedWidth, requestedHeight);
                }
            }
            return imageSize;
        }

        /// <summary>
        /// Scales the image by the smaller of the width and height ratios, so it fits inside the
        /// requested box and keeps its aspect ratio. Images smaller than the box are enlarged. Null
        /// or empty bytes return the requested size unchanged.
        /// </summary>
        public static Size GetImageSize(this byte[] rawImage, int requestedWidth, int requestedHeight)
        {
            if (rawImage != null && rawImage.Length > 0)
            {
                using (var ms = new MemoryStream(rawImage))
                using (var imageData = Image.FromStream(ms))
                {
                var originalImageWidth = (double)imageData.Width;
                var originalImageHeight = (double)imageData.Height;
                // Example: a 400x200 image in a 100x100 box gives ratioX 0.25 and ratioY 0.5, so
                // the ratio is 0.25 and the result is 100x50.
                var ratioX = requestedWidth / originalImageWidth;
                var ratioY = requestedHeight / originalImageHeight;

                var ratio = ratioX < ratioY ? ratioX : ratioY;

                // Convert.ToInt32 rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14. A
                // requested size of 0 gives a ratio of 0 and a 0x0 result.
                var height = Convert.ToInt32(originalImageHeight * ratio);
                var width = Convert.ToInt32(originalImageWidth * ratio);

                return new Size(width, height);
                }
            }
            else
            {
                return new Size(requestedWidth, requestedHeight);
            }
        }

        #endregion

        /// <summary>
        /// Downloads the URL through the default proxy and returns the bytes as Base64. A blank URL
        /// or any exception during the download gives an empty string.
        /// </summary>
        public static string GetBase64StringForImageFromURL(string imageURL)
        {
            string imageContentBase64String = string.Empty;
            if (!string.IsNullOrWhiteSpace(imageURL))
            {
                using (WebClient webclient = new WebClient())
                {
                    try
                    {

                        webclient.Proxy = WebRequest.DefaultWebProxy;
                        var imageBytes = webclient.DownloadData(imageURL);
                        imageContentBase64String = Convert.ToBase64String(imageBytes);

                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return imageContentBase64String;
        }

        #region Action Filtering

        /// <summary>
        /// Refactored action filtering steps into common place
        /// </summary>
        /// <param name="actions"></param>
        /// <returns></returns>
        public static ActionHeader[] DoActionFiltering(ActionHeader[] actions)
        {
            // Passes straight through to PageController's DoActionFiltering, so both places apply
            // one filtering rule.
            return ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers.PageController.DoActionFiltering(actions);
        }

        /// <summary>
        /// Returns the assignment's primary actions from the assignment service under the current
        /// user context. When the service returns null it returns an empty BaseActionType array, so
        /// callers never receive null.
        /// </summary>
        public static object GetPrimaryAssignmentActions(string assignmentId)
        {
            AssignmentServiceClient client = new AssignmentServiceClient();

            return client.GetPrimaryAssignmentActions(Security.ContextHolder.GetCurrentUserContext(), assignmentId)
                   ?? new BaseActionType[]{}; 
        }
        #endregion

        #region Themed colors customization

        /// <summary>
        /// Builds CSS text for a designer color. The flags are checked in order and a later true
        /// flag wins, so font beats background and background beats border; with no flag set the
        /// property name is empty. Only SolidColor uses that name. Linear gradient and themed
        /// colors take their whole style from the Helpers methods. Radial gradients, unknown types
        /// and a null color give an empty string.
        /// </summary>
        public static string ConvertToColor(this HtmlHelper html, Decisions.Silverlight.UI.Utilities.DesignerColor designerColor, bool IsBorderColor, bool IsBackgroundColor, bool IsFontColor)
        {
            string colorType = "";
            if (IsBorderColor) colorType = "border-color";
            if (IsBackgroundColor) colorType = "background";
            if (IsFontColor) colorType = "color";


            if (designerColor != null)
            {
                string style = string.Empty;
                switch (designerColor.Type)
                {
                    case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.SolidColor:
                        // Example outside IE: background with "#80FF0000" and Opacity 128 gives
                        // "background:#FF0000; opacity:0.50196...;;". The opacity therefore
                        // applies to the whole element, not only to the color.
                        style = string.Format("{0}:{1};", colorType, GetRGBAColor(html, designerColor.ColorName, designerColor.Opacity));
                        break;

                    case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.LinearGradient:
                        style = Helpers.Helpers.GetStyleForLinearGradientColor(designerColor.GradientDefinition, designerColor.GradientDirection, false, false);
                        break;

                    case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.RadialGradient:
                        // do nothing... as the backend is not implemented.
                        break;

                    case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.UseThemedColor:
                        style = Helpers.Helpers.GetStyleForThemeKey(designerColor.ThemeBrushKey, designerColor.GradientDirection, false, false, false, false);
                        break;

                    default:
                        style = string.Empty;
                        break;
                }
                return style;
            }
            else return "";
        }

        /// <summary>
        /// Returns CSS text for a label's font family, size in px, color, italic, bold and
        /// underline, or an empty string for null attributes. A null LabelColor leaves the color
        /// part empty, which still leaves a lone ";" in the output.
        /// </summary>
        public static string GetFontStyleFromLabelAttribute(Decisions.Silverlight.UI.Utilities.LabelAttributes labelAttributes)
        {
            string style = string.Empty;
            if (labelAttributes != null)
            {
                string colorStyle = string.Empty;
                if (labelAttributes.LabelColor != null)
                {
                    switch (labelAttributes.LabelColor.Type)
                    {
                        case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.SolidColor:
                            // The helper is called with a null HtmlHelper, which works because it
                            // never reads that argument. Its result adds an opacity declaration
                            // after the color.
                            colorStyle = String.Format("color:{0}", GetSixDigitHexColorWithOpacity(null, labelAttributes));
                            break;

                        case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.LinearGradient:
                            // Any "border-color" the gradient or themed helper emits is renamed to
                            // "color", so the same output styles the text.
                            colorStyle = Helpers.Helpers.GetStyleForLinearGradientColor(labelAttributes.LabelColor.GradientDefinition, labelAttributes.LabelColor.GradientDirection, true, false).Replace("border-color", "color");
                            break;

                        case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.RadialGradient:
                            // do nothing... as the backend is not implemented.
                            break;

                        case TorveNor.ServiceLayer.Services.Theme.ThemeGradientType.UseThemedColor:
                            colorStyle = Helpers.Helpers.GetStyleForThemeKey(labelAttributes.LabelColor.ThemeBrushKey, labelAttributes.LabelColor.GradientDirection, false, false, true, false).Replace("border-color", "color");
                            break;

                        default:
                            colorStyle = string.Empty;
                            break;
                    }
                }

                // Example outside IE: Arial, size 12, bold, solid "#FFFF0000" at Opacity 255 gives
                // "font-family:Arial;font-size:12px;color:#FF0000;
                // opacity:1;;font-style:normal;font-weight:bold;text-decoration:none;".
                style = string.Format(CultureInfo.InvariantCulture, "font-family:{0};font-size:{1}px;{2};font-style:{3};font-weight:{4};text-decoration:{5};",
                    labelAttributes.FontFamily,
                    labelAttributes.FontSize,

                    colorStyle,
                    labelAttributes.IsItalic ? "italic" : "normal",
                    labelAttributes.IsBold ? "bold" : "normal",
                    labelAttributes.IsUnderlined ? "underline" : "none"
                );
            }
            return style;
        }

        #endregion

    }
}
