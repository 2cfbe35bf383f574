using System;

namespace TorveNor.Design.Properties
{
    /// <summary>Shows a category of the property grid (<see cref="Categories"/> is its path) in a dialog or collapsed.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class CategoryInDialogAttribute : Attribute
    {
        public CategoryInDialogAttribute(params string[] categories)
        {
            Categories = categories ?? new string[0];
            InDialog = true;
        }

        public string[] Categories { get; private set; }
        public bool InDialog { get; set; }
        public bool Collapsed { get; set; }
    }
}
