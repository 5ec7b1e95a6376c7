// Stand-in for StandaloneFileBrowser (SFB): the native open-file dialog becomes a prompt on the console.
using System;
using System.IO;
using System.Linq;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        /// <summary>
        /// Prints the title and reads the chosen path as the next input line; an empty line cancels. The
        /// path comes back full, as a native dialog gives it.
        /// </summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            Console.WriteLine($"{title} [{string.Join(", ", extensions.SelectMany(e => e.Extensions))}]:");
            var path = Console.ReadLine();
            return string.IsNullOrEmpty(path) ? new string[0] : new[] { Path.GetFullPath(path) };
        }
    }
}
