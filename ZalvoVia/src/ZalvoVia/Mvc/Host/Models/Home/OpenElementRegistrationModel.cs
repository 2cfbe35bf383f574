/*
 * Base model for a view that opens an element, turning optional size strings into nullable Width
 * and Height plus a Maximized flag, and carrying display options such as location, background,
 * border, chrome, theme and an error message.
 */
using ZalvoVia.Mvc.Host.Models;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class OpenElementRegistrationModel
    {
        public double? Height { get; set; }
        public double? Width { get; set; }
        public bool Maximized { get; set; }
        private bool useMaximum = false;

        public OpenElementRegistrationModel()
        {
        }

        /// <summary>
        /// A blank size string leaves that dimension null; a non-blank string that fails to parse
        /// gives 0. For example sizeX "300" and sizeY "" give Width 300, Height null, Maximized
        /// false.
        /// </summary>
        public OpenElementRegistrationModel(string sizeX, string sizeY)
        {
            double height;
            double width;

            // Maximized is set only when both strings are non-blank and neither parses, as with
            // "abc" and "xyz", which give Width 0, Height 0 and Maximized true.
            if (!string.IsNullOrWhiteSpace(sizeY) && !double.TryParse(sizeY, out height) && !string.IsNullOrWhiteSpace(sizeX) && !double.TryParse(sizeX, out height))
            {
                this.useMaximum = true;
            }

            double y = string.IsNullOrWhiteSpace(sizeY) ? 0.0 : double.TryParse(sizeY, out height) ? height : default(double);
            double x = string.IsNullOrWhiteSpace(sizeX) ? 0.0 : double.TryParse(sizeX, out width) ? width : default(double);
            this.Width = string.IsNullOrWhiteSpace(sizeX) ? default(double?) : x;
            this.Height = string.IsNullOrWhiteSpace(sizeY) ? default(double?) : y;
            this.Maximized = this.useMaximum;
        }

        public DisplayLocation DisplayLocation { get; set; }
        public bool HasBackground { get; set; }
        public bool HasBorder { get; set; }
        public bool HasChrome { get; set; }
        public string UserName { get; set; }
        public string SloganText { get; set; }
        public string ThemeFilePath { get; set; }
        public string ErrorMessage { get; set; }
    }
}
