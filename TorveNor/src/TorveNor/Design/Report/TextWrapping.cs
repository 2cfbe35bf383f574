/*
 * Whether report text wraps onto further lines or stays on one.
 */
namespace TorveNor.Design.Report
{
    public enum TextWrapping
    {
        NoWrap,
        Wrap
    }
}
