/*
 * Loads colour accents from the subfolders of the application's Themes\Accents folder and switches
 * the running application between them. The first read of Accents finds the default accent
 * dictionary among the application's merged resources. It then builds one accent per folder that
 * holds a complete accent dictionary, caches the list and makes the first accent current.
 * ChangeAccent copies the chosen accent's resources into that default dictionary and raises
 * ThemeChangedEvent, so Accents must be read first. ChangeAccentOpacity stores a background
 * opacity on the current accent and raises ThemeOpacityChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Tenorshare.UI;

namespace iCareFone.Manager
{
    public class ThemeManager
    {
        public static event ThemeChangedEventHandle ThemeChangedEvent;
        public static event ThemeOpacityChangedEventHandle ThemeOpacityChangedEvent;
        private static iCareFoneAccent _currentAccent;
        private static ResourceDictionary _defaultRes = null;
        private static IList<iCareFoneAccent> _accents = null;

        /// <summary>
        /// A dictionary counts as an accent only if all sixteen listed keys appear among its string
        /// keys, compared case-sensitively. Keys that are not strings are ignored, and extra keys
        /// are allowed.
        /// </summary>
        private static bool IsAccentDictionary(ResourceDictionary resources)
        {
            if (resources == null) throw new System.ArgumentNullException("resources");
            var keys = new List<string>()
            {
                "Name",
                "HighlightColor",
                "AccentBaseColor",
                "AccentColor",
                "AccentColor2",
                "AccentColor3",
                "AccentColor4",
                "AccentColor5",
                "HighlightBrush",
                "AccentBaseColorBrush",
                "AccentColorBrush",
                "AccentColorBrush2",
                "AccentColorBrush3",
                "AccentColorBrush4",
                "AccentColorBrush5",
                "WindowBackgroundBrush"
            };

            return		keys.All(styleKey =>		Enumerable.Any(Enumerable.Select(Enumerable.Cast<object>(resources.Keys), resourceKey => resourceKey as string), keyAsString => string.Equals(keyAsString, styleKey)));
        }

        /// <summary>
        /// Scans the files of one folder, not its subfolders. Extensions are lowercased before
        /// matching, so Blue.PNG counts as an image. If several XAML files qualify, or several
        /// images exist, the last one in GetFiles order wins. A folder with no image yields an
        /// accent whose thumbnail is null.
        /// </summary>
        private static iCareFoneAccent GenerateAccent(string folderPath)
        {
            string name = string.Empty;
            BitmapImage image = null;
            ResourceDictionary uri = null;
            SolidColorBrush accentBrush = null;
            var dicPaths = Directory.GetFiles(folderPath);
            foreach (var path in dicPaths)
            {
                if (System.IO.Path.GetExtension(path).ToLower().Equals(".xaml"))
                {
                    // Setting Source loads and parses the XAML file. A malformed file throws, and
                    // the Accents loop catches this, dropping the whole folder.
                    ResourceDictionary dic = new ResourceDictionary() { Source = new Uri(path) };
                    if (IsAccentDictionary(dic))
                    {
                        name = (string)dic["Name"];
                        uri = dic;
                        // This cast throws if the key holds anything other than a SolidColorBrush.
                        accentBrush = (SolidColorBrush)dic["AccentBaseColorBrush"];
                    }
                }

                if (System.IO.Path.GetExtension(path).ToLower().Equals(".png") || System.IO.Path.GetExtension(path).ToLower().Equals(".jpg"))
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri(path);
                    image.EndInit();
                }
            }

            // A folder with no accent dictionary holds no accent.
            if (uri == null) { return null; }
            iCareFoneAccent accent = new iCareFoneAccent(name, uri.Source, image, accentBrush);

            return accent;
        }

        /// <summary>
        /// Keeps the last merged dictionary whose source string equals the default accent path
        /// exactly. If none matches, _defaultRes stays null on first use, and
        /// ApplyResourceDictionary then has no dictionary to write into.
        /// </summary>
        private static void GenerateDefaultRes()
        {
            foreach (ResourceDictionary res in Application.Current.Resources.MergedDictionaries)
            {
                if (res.Source.OriginalString.Equals("pack://application:,,,/iCareFone Cleaner;component/Themes/Accents/Default/Default.xaml"))
                {
                    _defaultRes = res;
                }
            }
        }

        public static IEnumerable<iCareFoneAccent> Accents
        {
            get
            {
                // The list is built once and cached, so folders added later are not seen. An empty
                // list is cached too, and it leaves no current accent.
                if (_accents != null) { return _accents; }
                else
                {
                    GenerateDefaultRes();
                    var dirPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes\\Accents");
                    // If the Themes\Accents folder is missing, this throws out of the getter
                    // before anything is cached, so the next read tries again.
                    var childDirPaths = Directory.GetDirectories(dirPath);
                    _accents = new List<iCareFoneAccent>(childDirPaths.Length);
                    // A folder that fails to load, or holds no accent, is skipped, and the other
                    // folders still load.
                    foreach (var subPath in childDirPaths)
                    {
                        try
                        {
                            iCareFoneAccent accent = GenerateAccent(subPath);
                            if (accent != null) { _accents.Add(accent); }
                            Console.WriteLine(subPath.ToString());
                        }

                        catch (Exception ex)
                        {

                        }
                    }

                    // Building the list makes the first loaded accent current without applying its
                    // resources. The default dictionary keeps whatever it already held.
                    _currentAccent = _accents.FirstOrDefault();

                    return _accents;
                }
            }
        }

        public static Tenorshare.UI.Accent GetAccent(string accentName)
        {
            if (accentName == null) { throw new System.ArgumentNullException("accentName"); }
            // Names match ignoring case under invariant rules, so "blue" finds "Blue". Returns
            // null when no accent matches. Reading Accents here loads the list on first use.
            return Accents.FirstOrDefault(x => x.Name.Equals(accentName, StringComparison.InvariantCultureIgnoreCase));
        }

        public static iCareFoneAccent GetCurrentAccent()
        {
            return _currentAccent;
        }

        /// <summary>
        /// Writes entry by entry into the existing default dictionary rather than swapping
        /// dictionaries. An existing key is removed and re-added with the new value. Keys that the
        /// new accent lacks keep their old values.
        /// </summary>
        private static void ApplyResourceDictionary(ResourceDictionary newRd)
        {
            _defaultRes.BeginInit();
            foreach (System.Collections.DictionaryEntry entry in newRd)
            {
                if (_defaultRes.Contains(entry.Key))
                    _defaultRes.Remove(entry.Key);
                _defaultRes.Add(entry.Key, entry.Value);
            }
            _defaultRes.EndInit();
        }

        /// <summary>
        /// The accent is made current before its resources are copied, so a failure while copying
        /// still leaves it current. The event's sender and argument both carry the new accent.
        /// </summary>
        public static void ChangeAccent(iCareFoneAccent newAccent)
        {
            if (newAccent == null) throw new ArgumentNullException("newAccent");
            _currentAccent = newAccent;

            ApplyResourceDictionary(newAccent.Resources);


            if (_currentAccent != null)
            {
                ApplyResourceDictionary(newAccent.Resources);
                if(ThemeChangedEvent != null)
                {
                    ThemeChangedEvent(_currentAccent, new OnThemeChangedEventArgs() { Accent = _currentAccent });
                }
            }
        }

        public static void ChangeAccentOpacity(double opacity)
        {
            // The argument is a percentage: 50 is stored as 0.5, while the event passes the raw
            // 50. This needs a current accent, so Accents must have been read first.
            _currentAccent.AccentBgOpacity = opacity/100;
            if(ThemeOpacityChangedEvent!= null)
            {
                ThemeOpacityChangedEvent(_currentAccent, opacity);
            }
        }
    }

    public class OnThemeChangedEventArgs : EventArgs
    {
        public iCareFoneAccent Accent { get; set; }
    }
}
