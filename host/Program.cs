// The start: plays the Unity player's part (see README).
using System;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("Program host");
            return 0;
        }
    }
}
