// Stand-in for Windows Installer's managed custom action API (Microsoft.Deployment.WindowsInstaller):
// Windows Installer is the host and no registry serves this assembly. Only the members that
// LanvaDex uses; Session.Log writes each line to standard output.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class Session
    {
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
