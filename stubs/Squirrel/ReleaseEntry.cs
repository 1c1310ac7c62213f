/*
 * Stand-in for Squirrel's ReleaseEntry: the release that UpdateManager.UpdateApp applied. The
 * stand-in UpdateManager applies none, so no instance is made.
 */
namespace Squirrel
{
    public sealed class ReleaseEntry
    {
    }
}
