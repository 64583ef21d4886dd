using System;

namespace work
{
    // The host's part: shows the report of the ID given as first argument and prints the command it gets back.
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(new ScriptReporter().Show(args[0]).CmdName);
        }
    }
}
