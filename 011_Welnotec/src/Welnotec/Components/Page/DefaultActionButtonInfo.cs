/*
 * Names a default action by category and name, and formats the pair as display text.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using System;

namespace Welnotec.Components.Page
{
    [Writable]
    public sealed class DefaultActionButtonInfo
    {
        [WritableValue]
        public string Category { get; set; }
        [WritableValue]
        public string Name { get; set; }

        /// <summary>
        /// Category "Sales" and name "Approve" give "Sales.Approve". A blank category drops the
        /// prefix, and a blank name becomes "{No Action Selected}".
        /// </summary>
        public override string ToString()
        {
            return (string.IsNullOrWhiteSpace(Category) ? string.Empty : $"{Category}.") +
                (string.IsNullOrWhiteSpace(Name) ? "{No Action Selected}" : Name);
        }
    }
}
