// Stand-in for the maker's uninstaller (Uninstall.exe), which this code does not hold: it says
// what it is and removes nothing.
using System;

static class Program
{
    static void Main(string[] Args)
    {
        Console.WriteLine("Uninstall.exe stand-in: nothing is removed for " + String.Join(" ", Args));
    }
}
