using System.Windows;

namespace TalreVel
{
    public partial class App : Application
    {
    }
}
