// Stand-in for the phone and its Xamarin.Forms platform: the console program. The main thread runs
// the UI loop; commands are read from standard input, one a line, on another thread.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Host
{
    public static class Program
    {
        private static readonly Dictionary<string, string> Settings = new Dictionary<string, string>
        {
            ["--data"] = "CHECKIN_DATA",
            ["--lat"] = "CHECKIN_LATITUDE",
            ["--lng"] = "CHECKIN_LONGITUDE",
            ["--photo"] = "CHECKIN_PHOTO",
        };

        public static int Main(string[] args)
        {
            var settle = 1500;

            for (var i = 0; i < args.Length; i++)
            {
                var value = i + 1 < args.Length ? args[i + 1] : null;

                if (args[i] == "--offline")
                {
                    Environment.SetEnvironmentVariable("CHECKIN_NETWORK", "off");
                }
                else if (value != null && Settings.TryGetValue(args[i], out var variable))
                {
                    Environment.SetEnvironmentVariable(variable, value);
                    i++;
                }
                else if (args[i] == "--settle" && int.TryParse(value, out settle))
                {
                    i++;
                }
                else
                {
                    Console.Error.WriteLine("usage: Host [--data DIR] [--lat X] [--lng Y] [--photo FILE] [--offline] [--settle MS] < commands");
                    return 2;
                }
            }

            var loop = new UiLoop();
            var exitCode = 0;
            var input = new Thread(() =>
            {
                try
                {
                    Session(loop, settle);
                }
                catch (Exception e)
                {
                    Console.WriteLine("FAILED: " + e);
                    exitCode = 1;
                }

                loop.Stop();
            });

            input.Start();
            loop.Run();
            input.Join();
            return exitCode;
        }

        private static void Session(UiLoop loop, int settle)
        {
            var phone = Phone.Start(null, Console.Out, loop, settle);
            Console.WriteLine(phone.Screen());
            string line;

            while ((line = Console.ReadLine()?.Trim()) != null)
            {
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }

                Console.WriteLine("> " + line);

                if (line == "quit")
                {
                    return;
                }

                Console.WriteLine(phone.Run(line));
            }

            phone.Settle();
            Console.WriteLine(phone.Screen());
        }
    }
}
