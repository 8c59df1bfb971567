// Stand-in for an Android phone and its user (stubs/Device): the console. Launches the app, prints the screen, then
// reads one command a line from standard input and prints the screen after each, until "quit" or the end of input.
using System;
using System.Reflection;

namespace HeadlessPhone
{
    /// <summary>
    /// The console phone.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the phone. Arguments: [--app path/to/BelneLio.*.dll].
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <returns>The exit code.</returns>
        public static int Main(string[] args)
        {
            Assembly app = null;
            if (args.Length == 2 && args[0] == "--app")
            {
                app = Assembly.LoadFrom(args[1]);
            }

            Phone started;
            try
            {
                started = Phone.Start(app);
            }
            catch (Exception ex)
            {
                Console.WriteLine("crash at launch " + ex);
                return 1;
            }

            using (var phone = started)
            {
                Console.Write(phone.Screen());
                Console.WriteLine(Phone.Commands);
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line.Trim());
                    Console.Write(phone.Run(line));
                }
            }

            return 0;
        }
    }
}
