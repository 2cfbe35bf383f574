/*
 * Lists four navigation behaviors; Layer, Window and Portal carry Description attributes with
 * display text, while Default has none.
 */
using Welnotec.Designers.Forms.Containers;
using System.ComponentModel;
namespace Welnotec.Controls.ReportDesigner
{
public enum NavigateBehavior
{
    Default,
    [Description("In Layer")]
    Layer,
    [Description("In New Window")]
    Window,
    [Description("Portal Navigation")]
    Portal

}
}
