using LanvaDex;
using Microsoft.Deployment.WindowsInstaller;
using System;

namespace LanvaDex.Example
{
    /// <summary>
    /// Does the installer's part: creates a session and runs the custom action, as Windows
    /// Installer does.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            var result = CustomActions.RegisterCOMInterop(new Session());
            Console.WriteLine(result);
            return 0;
        }
    }
}
