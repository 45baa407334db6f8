/*
 * Checks that every XAML dictionary that app.baml refers to by a component pack URI is compiled
 * into the program's WPF resources. It reads the keys of the compiled resource stream, then finds
 * the URIs inside the raw bytes of app.baml.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using iCareFone.Manager;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// App.xaml merges a dictionary by its pack URI at the start: the compiled pages must hold
        /// it, or the window never opens.
        /// </summary>
        [Fact]
        public void TheDictionaryThatAppXamlMergesIsCompiledIntoTheProgram()
        {
            using (Stream stream = typeof(ThemeManager).Assembly.GetManifestResourceStream("iCareFone Cleaner.g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                // The keys are the compiled page paths, such as
                // themes/accents/default/default.baml.
                string[] pages = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToArray();
                string type;
                byte[] app;
                reader.GetResourceData("app.baml", out type, out app);
                // For example, component/Themes/Accents/Default/Default.xaml becomes
                // themes/accents/default/default.baml, matching the form of the keys.
                string[] merged = Regex.Matches(Encoding.UTF8.GetString(app), @"component/([\w/]+)\.xaml")
                    .Cast<Match>().Select(match => match.Groups[1].Value.ToLowerInvariant() + ".baml").ToArray();

                // This also shows that the pattern found at least one URI, so the check below
                // cannot pass on an empty list.
                Assert.Contains("themes/accents/default/default.baml", merged);
                Assert.All(merged, page => Assert.Contains(page, pages));
            }
        }
    }
}
