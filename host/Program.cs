using System;

namespace Host
{
    /// <summary>
    /// The start: does the engine's part. It builds the game's scene (or a developer's test bench named by the first
    /// argument), starts the game-server stand-in, runs the frame loop and reads typed commands, one a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Session session;
            try
            {
                session = Session.Start(args.Length > 0 ? args[0] : null);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            Console.WriteLine(session.Title + " is up. Commands: tap NAME | tap X Y | gui TEXT | touch N | wait SECONDS | show | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Console.Write(session.Execute(line));
            }
            session.Stop();
            return 0;
        }
    }
}
