using Sharp.Domain.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;

namespace SharpApp.Tests
{
    /// <summary>
    /// AppViewModel with its notices kept as text: the DialogViewModel that the program builds for
    /// them needs WPF, which does not run here.
    /// </summary>
    public class TestApp : AppViewModel
    {
        public List<string> Notices { get; } = new List<string>();

        protected override void NotifyError(string title, string text)
        {
            Notices.Add(text);
        }

        public static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "sharpapp-" + Guid.NewGuid().ToString("N") + ".shp");
        }
    }
}
