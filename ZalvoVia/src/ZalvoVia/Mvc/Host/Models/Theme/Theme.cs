/*
 * Dynamic view models that let callers read theme values by member name. ThemeViewModel answers
 * two fixed names by building a colour/gradient model or a fonts model. ThemeControlViewModel
 * resolves any other name in a fixed order: first as a brush property of its control, then as a
 * sub-control among the category brushes, and last among the ThemeHelper's BrushesNotInTheme,
 * loading the Brushes fragment through the helper when it is not listed in LoadedFragments.
 * Brushes with a colour become colour view models and the rest become gradient view models, which
 * list their breaks and derive CSS-style direction strings from the gradient's start and end
 * points.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Web;
using ZalvoVia.MVC.Host.Controllers;
using TorveNor.ServiceLayer.Services.Theme;
using System.Drawing;
using Color = System.Drawing.Color;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public class ThemeViewModel : DynamicObject
    {
        private ThemeData _themeData;
        /// <summary>
        /// The switch compares these names exactly and is case-sensitive, so callers must use the
        /// spelling as it stands.
        /// </summary>
        private const string color = "ColorOrGardient";
        private const string font = "Fonts";
        private ThemeHelper themeHelper;

        /// <summary>
        /// With the single-argument constructor themeHelper stays null, and the child view models
        /// then receive null.
        /// </summary>
        public ThemeViewModel(ThemeData themeData, ThemeHelper themeHelper) : this(themeData)
        {
            this.themeHelper = themeHelper;
        }

        public ThemeViewModel(ThemeData themeData)
        {
            if (themeData == null) throw new ArgumentNullException("themeData");

            _themeData = themeData;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {

            switch (binder.Name)
            {
                case color:
                    // Each access builds a new child view model; nothing is cached between reads.
                    result = new ThemeColorOrGradientViewModel(_themeData, themeHelper);
                    return true;
                case font:
                    result = new FontsViewModel(_themeData, themeHelper, this);
                    return true;
            }

            // For any other name DynamicObject's default returns false, so the dynamic access
            // fails at runtime.
            return base.TryGetMember(binder, out result);
        }
    }

    public class ThemeControlViewModel : DynamicObject
    {
        private IEnumerable<ThemeBrush> _controlBrushes;
        private ThemeData _themeData;
        private ThemeHelper themeHelper;
        private string category;
        private string control;
        private IEnumerable<ThemeBrush> _categoryBrushes;

        /// <summary>
        /// category and control set the scope of the fallback lookups in BrushesNotInTheme;
        /// _categoryBrushes is assigned only by this constructor.
        /// </summary>
        public ThemeControlViewModel(IEnumerable<ThemeBrush> controlBrushes, IEnumerable<ThemeBrush> categoryBrush, ThemeData themeData, ThemeHelper themeHelper, string category, string control ) : this(controlBrushes, themeData)
        {
            this.themeHelper = themeHelper;
            this.category = category;
            this.control = control;
            this._categoryBrushes = categoryBrush;
        }

        public ThemeControlViewModel(IEnumerable<ThemeBrush> controlBrushes, ThemeData themeData)
        {
            if (controlBrushes == null) throw new ArgumentNullException("themeBrushes");
            if (themeData == null) throw new ArgumentNullException("themeData");

            _controlBrushes = controlBrushes;
            _themeData = themeData;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // The first step matches the member name against the Property of this control's
            // brushes, using an exact and case-sensitive comparison.
            var cB = _controlBrushes.FirstOrDefault(b => string.Equals(b.Property, binder.Name));

            if (cB != null)
            {
                // A non-blank Color means a solid colour; otherwise the brush is treated as a
                // named gradient.
                if (!string.IsNullOrWhiteSpace(cB.Color))
                    result = new ThemeColorBrushViewModel(cB, _themeData, themeHelper);
                else
                    result = new ThemeGradientBrushViewModel(cB, _themeData);

                return true;
            }

            // The second step treats the name as a sub-control; the nested model takes the name as
            // its control, so its own fallback lookups use that control.
            var subCatBrushes = GetSubCatBrushes(binder.Name);

            if (subCatBrushes.Any())
            {
                result = new ThemeControlViewModel(subCatBrushes, _categoryBrushes, _themeData, themeHelper, this.category, binder.Name);
                return true;
            }

         

            // The third step looks for a brush outside the theme that matches this category, this
            // control and the requested property.
            var themeBrush = GetBrushFromLoader(binder.Name);

            if (themeBrush != null)
            {
                if (!string.IsNullOrWhiteSpace(themeBrush.Color))
                    result = new ThemeColorBrushViewModel(themeBrush, _themeData, themeHelper);
                else
                    result = new ThemeGradientBrushViewModel(themeBrush, _themeData);

                return true;
            }

            return base.TryGetMember(binder, out result);
        }

        private IEnumerable<ThemeBrush> GetSubCatBrushes(string name)
        {
            // Where is deferred; the Any below runs the filter over _categoryBrushes.
            var ccB = _categoryBrushes.Where(b => string.Equals(b.Control, name));
            // The helper is consulted only when no category brush names this control.
            if (!ccB.Any() && this.themeHelper != null)
            {
                if (this.themeHelper.LoadedFragments == null ||
                    !this.themeHelper.LoadedFragments.Contains(FragmentType.Brushes))
                {
                    // Loads the Brushes fragment into the theme data when the helper does not
                    // report it as loaded.
                    this.themeHelper.LoadFragemtInThemeData(FragmentType.Brushes, this._themeData);
                }

                if (this.themeHelper.BrushesNotInTheme != null &&
                    this.themeHelper.BrushesNotInTheme.Any())
                {
                    // When extra brushes exist, their filtered result is returned even if it is
                    // empty.
                    var temp = this.themeHelper.BrushesNotInTheme.Where(b=> string.Equals(b.Category, this.category) && string.Equals(b.Control, name) );
                    return temp;
                }
            }

            return ccB;            
        }

        private ThemeBrush GetBrushFromLoader(string name)
        {
            if (this.themeHelper == null) return null;
            if (this.themeHelper.LoadedFragments == null || 
                !this.themeHelper.LoadedFragments.Contains(FragmentType.Brushes))
            {                
                this.themeHelper.LoadFragemtInThemeData(FragmentType.Brushes, this._themeData);
            }

            if (this.themeHelper.BrushesNotInTheme != null &&
                this.themeHelper.BrushesNotInTheme.Any())
            {
                // All three fields must match, for example Category "Button", Control "Header" and
                // Property "Background"; the first match wins.
                var tempBrushTheme  = this.themeHelper.BrushesNotInTheme.Where(b => string.Equals(b.Category, this.category) && string.Equals(b.Control, this.control) && string.Equals(b.Property, name));
                var themeBrush = tempBrushTheme.FirstOrDefault();
                if (themeBrush != null)
                {
                    return themeBrush;
                }
            }

            return null;
        }
    }

    public class ThemeGradientBrushViewModel : IEnumerable<ThemeGradientBreakViewModel>
    {
        private ThemeBrush _themeBrush;
        private ThemeData _themeData;
        private Lazy<ThemeGradient> _gradient;

        public ThemeGradient Gradient
        {
            get { return _gradient.Value; }
        }

        public ThemeGradientBrushViewModel(ThemeBrush themeBrush, ThemeData themeData)
        {
            if (themeBrush == null) throw new ArgumentNullException("themeBrush");
            if (themeData == null) throw new ArgumentNullException("themeData");

            // The lambda reads _themeData and _themeBrush, which are assigned below; it works only
            // because Value is first read in SetOffsets after those assignments. First throws when
            // no gradient has the brush's name.
            _gradient = new Lazy<ThemeGradient>(() => _themeData.Gradients.First(g => string.Equals(g.Name, _themeBrush.Gradient)));

            _themeBrush = themeBrush;
            _themeData = themeData;

            // Forces the gradient lookup now, so a missing gradient fails during construction
            // rather than later.
            SetOffsets();
        }

        IEnumerator<ThemeGradientBreakViewModel> IEnumerable<ThemeGradientBreakViewModel>.GetEnumerator()
        {
            // Each enumeration wraps every gradient stop in a new break view model.
            return Gradient.Gradients.Select(gs => new ThemeGradientBreakViewModel(gs, _themeData)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ThemeGradientBreakViewModel>)this).GetEnumerator();
        }

        /// <summary>
        /// First and Last each enumerate the gradient and are null when it has no breaks.
        /// </summary>
        public ThemeGradientBreakViewModel First { get { return this.FirstOrDefault(); } }
        public ThemeGradientBreakViewModel Last { get { return this.LastOrDefault(); } }

        public override string ToString()
        {
            // A gradient brush renders as the colour of its first break.
            return this.First.ToString();
        }

        public string ToString(bool hex)
        {
            return this.First.ToString(hex);
        }

        public  string ColorOffset { get; private set; }
        public string ColorStop { get; private set; }

        /// <summary>
        /// Parses "x,y" start and end points; a part that fails TryParse counts as 0, parsing
        /// follows the current culture, and a point with no comma makes the [1] index throw. Equal
        /// points match no branch and leave both properties null.
        /// </summary>
        private void SetOffsets()
        {
            string startPoint = this.Gradient.StartPoint;
            double startX;
            double.TryParse(startPoint.Split(new char[] { ',' })[0], out startX);

            string startY1 = this.Gradient.StartPoint;
            double startY;
            double.TryParse(startY1.Split(new char[] { ',' })[1], out startY);

            string endPoint = this.Gradient.EndPoint;
            double endX;
            double.TryParse(endPoint.Split(new char[] { ',' })[0], out endX);

            string endY1 = this.Gradient.EndPoint;
            double endY;
            double.TryParse(endY1.Split(new char[] { ',' })[1], out endY);

            // Example: start "0,0" and end "0,1" share x while y grows, giving "top" and "left
            // top, left bottom".
            if (startX == endX && startY < endY)
            {
                this.ColorOffset = "top";
                ColorStop = "left top, left bottom";
            }
            else if (startX == endX && startY > endY)
            {
                this.ColorOffset = "bottom";
                ColorStop = "left bottom, left top";
            }
            else if (startX < endX && startY == endY)
            {
                this.ColorOffset = "left";
                ColorStop = "left top, right top";
            }
            else if (startX > endX && startY == endY)
            {
                this.ColorOffset = "right";
                ColorStop = "right top, left top";
            }
            else if (startX < endX && startY < endY)
            {
                // Example: "0,0" to "1,1" grows in both axes, giving "top left" and "left top,
                // right bottom".
                this.ColorOffset = "top left";
                ColorStop = "left top, right bottom";
            }
            else if (startX > endX && startY > endY)
            {
                this.ColorOffset = "bottom right";
                ColorStop = "right bottom, left top ";
            }
            else if (startX < endX && startY > endY)
            {
                this.ColorOffset = "bottom left";
                ColorStop = " left bottom, right top";
            }
            else if (startX > endX && startY < endY)
            {
                this.ColorOffset = "top right";
                ColorStop = " right top, left bottom";
            }
        }
    }

    public class ThemeGradientBreakViewModel : AbstractThemeColorModel
    {
        private ThemeGradientBreak _themeGradientBreak;

        /// <summary>
        /// Passes the base a delegate that reads the break's colour instead of the colour value
        /// itself.
        /// </summary>
        public ThemeGradientBreakViewModel(ThemeGradientBreak themeGradientBreak, ThemeData themeData) : base(() => themeGradientBreak.Color, themeData) { _themeGradientBreak = themeGradientBreak; }

        public double Offset
        {
            get { return _themeGradientBreak.Offset; }
        }
    }
}
