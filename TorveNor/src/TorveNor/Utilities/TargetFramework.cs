/*
 * Target platform choice: DotNet = 0 and Silverlight = 1.
 */
namespace TorveNor.Utilities
{
    public enum TargetFramework
    {
        DotNet,
        Silverlight
    }
}
