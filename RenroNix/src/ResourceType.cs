/*
 * Kinds of module files tracked as installed resources, part of each key.
 */
namespace RenroNix
{
    public enum ResourceType
    {
        SQLScript,
        CLIScript,
        ImportObject
    }
}
