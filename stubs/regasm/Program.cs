// Stand-in for the .NET Framework's regasm.exe (part of the Windows host): registers nothing, but
// records the arguments it was asked to register with in regasm.log beside itself, one run a line,
// and prints them.
using System;
using System.IO;

namespace RegAsm
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var line = string.Join(" ", args);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "regasm.log"), line + Environment.NewLine);
            Console.WriteLine("Registered: " + line);
            return 0;
        }
    }
}
