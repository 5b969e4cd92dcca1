namespace TalreVel
{
    /// <summary>
    /// An entry of the calibration window's report list; the window keeps the list only to clear
    /// it, so an entry holds nothing.
    /// </summary>
    internal class WindowCategoriesHARTCalibration_ReportDataStorage
    {
    }
}
