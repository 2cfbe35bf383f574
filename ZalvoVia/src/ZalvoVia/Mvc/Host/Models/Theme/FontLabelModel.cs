using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Runtime.CompilerServices;
using TorveNor.ServiceLayer.Services.Theme;

namespace ZalvoVia.Mvc.Host.Models.Theme
{
    public class FontLabelModel : AbstractFontModel
    {
        public object ForeGroundColor { get; private set; }
        public string TextDecoration { get; private set; }
        public string TextAlignment { get; private set; }
        public string WhiteSpace { get; private set; }
        public string TextOverflow { get; private set; }

        public FontLabelModel(ThemeFont font, ThemeViewModel parent) : base(font)
        {
            ThemeLabel label = font as ThemeLabel;
            if (label != null)
            {
                if (!String.IsNullOrEmpty(label.Foreground))
                {
                    string raw = label.Foreground.Replace("{StaticResource ", "").Replace("}", "");
                    var parts = raw.Split('.');

                    // Foreground references may contain a dotted category, e.g.
                    // "Brushes.Paragraph.Color.Gradient.Gradient.BlackishBlueGradient";
                    // with more than three parts the first two form the category name.
                    var colors = GetDynamicMember(parent, "ColorOrGardient");
                    // With three parts, such as "Cat.Ctrl.Brush", the category is "Cat". With four
                    // or more parts, the first two form the category, and any parts after the
                    // fourth are ignored. With fewer than three, no foreground colour is set.
                    if (parts.Length >= 3)
                    {
                        var catName = parts.Length > 3 ? parts[0] + "." + parts[1] : parts[0];
                        var controlName = parts.Length > 3 ? parts[2] : parts[1];
                        var brushName = parts.Length > 3 ? parts[3] : parts[2];

                        var cat = GetDynamicMember(colors, catName);
                        var control = GetDynamicMember(cat, controlName);
                        ForeGroundColor = GetDynamicMember(control, brushName);
                    }

                }
                TextDecoration = label.Underlined ? "Underline" : "none";
                TextAlignment = label.TextAlignment;
                // Any wrapping value other than "NoWrap" maps to "Normal".
                WhiteSpace = label.TextWrapping == "NoWrap" ? "NoWrap" : "Normal";
                TextOverflow = label.TextTrimming;
            }
        }

        static object GetDynamicMember(object obj, string memberName)
        {
            // This binds a member by name at runtime, as the C# "dynamic" keyword would, so it
            // works on DynamicObject view models.
            var binder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(CSharpBinderFlags.None, memberName, obj.GetType(), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
            var callsite = CallSite<Func<CallSite, object, object>>.Create(binder);

            return callsite.Target(callsite, obj);
        }
    }
}
