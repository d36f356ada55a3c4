using System;
using System.IO;

namespace CRUMB.Tests
{
    /// <summary>
    /// Files of the checkout, found from the test's output folder upwards.
    /// </summary>
    static class Repo
    {
        public static string File(string relative)
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!System.IO.File.Exists(Path.Combine(dir.FullName, "CRUMB.sln")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, relative);
        }
    }
}
