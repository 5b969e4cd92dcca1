/*
 * Holds the main window's culture, size and state, defaulting to an empty culture, 400 by 300 and
 * Normal, and reads or writes them to a file through Serializer.
 */
namespace CommonNamespace
{
    public class MainWndSettings
    {
        public string Culture;
        public double Width;
        public double Height;
        public System.Windows.WindowState WindowState;

        public MainWndSettings()
        {
            Culture = "";
            Width = 400;
            Height = 300;
            WindowState = System.Windows.WindowState.Normal;
        }

        public static MainWndSettings Load(string filename) 
        { return (MainWndSettings)Serializer.Load(typeof(MainWndSettings), filename); }
        public bool Save(string filename) { return Serializer.Save(this, filename); }
    }
}
