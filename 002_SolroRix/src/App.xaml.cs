using System.Windows;
namespace SolroRix
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e) { }
        private void Application_Exit(object sender, ExitEventArgs e) { }
    }
}
