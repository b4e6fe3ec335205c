// Stand-in for the product the installer carries (Sample.exe): it only says that it started and
// from which folder.
using System;
using System.Reflection;

static class Program
{
    static void Main()
    {
        Console.WriteLine("Sample started from " + Assembly.GetEntryAssembly().Location);
    }
}
