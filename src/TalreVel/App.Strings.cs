using System;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace TalreVel
{
    /// <summary>
    /// The application's folder, its culture and its texts (Resources/Strings.resx).
    /// </summary>
    public partial class App
    {
        private static ResourceManager _strings = new ResourceManager("TalreVel.Resources.Strings", typeof(App).Assembly);

        public static event EventHandler LanguageChanged;

        /// <summary>
        /// The folder of the executable, without a trailing separator.
        /// </summary>
        public static string StartupPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'); }
        }

        /// <summary>
        /// The text of a key; an unknown key returns the key itself.
        /// </summary>
        public static string GetString(string tag)
        {
            return _strings.GetString(tag) ?? tag;
        }

        /// <summary>
        /// Sets the culture of the program's thread (an empty name keeps the system's) and tells
        /// the windows that the language changed.
        /// </summary>
        public static void SetCulture(string name)
        {
            if (!string.IsNullOrEmpty(name))
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            if (LanguageChanged != null)
                LanguageChanged(null, EventArgs.Empty);
        }
    }
}
