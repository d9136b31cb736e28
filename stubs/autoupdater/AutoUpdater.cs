// Stand-in for the product's own installer, autoupdater.exe: it only says that it was started.
using System;

namespace AutoUpdater
{
    public class Program
    {
        public static void Main()
        {
            Console.WriteLine("autoupdater.exe started in " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
