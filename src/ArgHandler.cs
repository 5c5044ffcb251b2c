/*
 * Maps one argument, trimmed and lowercased, to a switch code: 0 for /i, 1 for /u, 2 for /o, 3 for
 * /p, 4 for /h, /help or /?.
 */
using System;

namespace SimpleInstaller
{
    class ArgHandler
    {
        public static object Read(string arg)
        {
            arg = arg.Trim();
            arg = arg.ToLower();
            switch(arg)
            {
                case "/i":
                    return 0;
                case "/u":
                    return 1;
                case "/o":
                    return 2;
                case "/p":
                    return 3;
                case "/h":
                case "/help":
                case "/?":
                    return 4;
            }
            // Any other argument comes back as the normalized string.
            return arg;
        }
    }
}
