using CommonNamespace;

namespace TalreVel
{
    /// <summary>
    /// The measuring instruments a verification report names, kept as XML beside the report
    /// window's other settings.
    /// </summary>
    public class WindowReportProperties
    {
        public string MultimetrName;
        public string MultimetrValue;
        public string ResistorName;
        public string ResistorValue;

        /// <summary>
        /// Blank lines, to be filled in the settings file or by hand on the printed report.
        /// </summary>
        public void SetDefaults()
        {
            MultimetrName = "__________";
            MultimetrValue = "№ ______";
            ResistorName = "__________";
            ResistorValue = "№ ______";
        }

        public static WindowReportProperties Load(string filename)
        { return (WindowReportProperties)Serializer.Load(typeof(WindowReportProperties), filename); }
        /// <summary>
        /// Returns whether the file was written.
        /// </summary>
        public bool Save(string filename) { return Serializer.Save(this, filename); }
    }
}
