// Stand-in for the phone and Unity's player: loads the scene, then runs typed commands (see Commands).
using System;
using System.IO;

namespace Player
{
    static class Program
    {
        static void Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".catrun");
            string server = "http://127.0.0.1:8080/";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--server") server = args[i + 1];
            }
            Commands.Start(data, server);
            string line;
            while (!Commands.Done && (line = Console.ReadLine()) != null)
            {
                string output = Commands.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            if (!Commands.Done) Commands.Execute("quit");
        }
    }
}
