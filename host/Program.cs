// The start: a console program standing in for the Unity player. It loads the first scene (the
// loading screen) and reads commands, one a line, from standard input until `quit` or the end of it.
//   dotnet run --project host [-- --data DIR]
using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".mushroom-village");
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
            Directory.CreateDirectory(data);
            Console.WriteLine("data folder: " + data);

            var session = new Session(data);
            session.Start();
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                session.Execute(line);
            }
            return 0;
        }
    }
}
