/*
 * Stand-in for Squirrel's UpdateManager (not served by any registry; it installs and updates the
 * program from the maker's release server). Only the members the start calls: it finds no
 * update, so UpdateApp gives null and the start goes on; the install and uninstall hooks have no
 * shortcuts to make or remove.
 */
using System;
using System.Threading.Tasks;

namespace Squirrel
{
    public sealed class UpdateManager : IDisposable
    {
        public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null, object urlDownloader = null)
        {
        }

        /// <summary>No release server: no newer release is found, nothing is applied.</summary>
        public Task<ReleaseEntry> UpdateApp()
        {
            return Task.FromResult<ReleaseEntry>(null);
        }

        public void CreateShortcutForThisExe()
        {
        }

        public void RemoveShortcutForThisExe()
        {
        }

        /// <summary>Only called after an update was applied, which this stand-in never does.</summary>
        public static void RestartApp()
        {
        }

        public void Dispose()
        {
        }
    }
}
