/*
 * Reads command-line switches into static fields, then either installs or uninstalls a package
 * through Installer. It then prints the elapsed seconds and waits for ENTER. ArgHandler.Read
 * classifies each argument. /i or /u marks the following argument as the package name, while /p
 * and /o take the following argument as the package and output directories.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace SimpleInstaller
{
    class App
    {

        static string path;
        static string type;
        static string output;
        static int actionArgIdx;

        static void Main(string[] args)
        {
            DateTime start = DateTime.Now;

                foreach (string arg in args)
                {
                    // Finds the argument's position by value, so a repeated argument always
                    // resolves to its first occurrence; for /i app /p pkgs /o out, '/i' gives idx
                    // 0 and the name index 1.
                    int idx = args.ToList().FindIndex(a => a == arg);
                    // Read returns a boxed int for known switches and the string itself otherwise,
                    // so plain values such as the name match no case.
                    switch(ArgHandler.Read(arg))
                    {
                        case 0:
                            type = "i";
                            actionArgIdx = idx + 1;
                            break;
                        case 1:
                            type = "u";
                            actionArgIdx = idx + 1;
                            break;
                        case 2:
                            // Takes the next argument, so a trailing /o with nothing after it
                            // throws IndexOutOfRangeException.
                            output = args[idx + 1];
                            break;
                        case 3:
                            path = args[idx + 1];
                            break;
                        case 4:
                            Console.WriteLine("Usage:");
                            Console.WriteLine("  /i NAME /p PATH /o OUTPUT    installs the package PATH/NAME.si into OUTPUT/NAME");
                            Console.WriteLine("  /u NAME /p PATH /o OUTPUT    uninstalls it");
                            break;

                    }   
                }   

                // When neither /i nor /u was given, as with only /h, neither branch runs and only
                // the timing lines print.
                if(type == "i")
                {
                    InstallConfig config = Installer.InitializeInstall(args[actionArgIdx], path + "/" + args[actionArgIdx], output + "/" + args[actionArgIdx]);

                    Installer.Install(config);
                }else if(type == "u")
                {
                    // With an empty name, Delete targets output plus '/', which is the OUTPUT/NAME
                    // directory itself.
                    Installer.Uninstall(new InstallConfig("", path + args[actionArgIdx], output + "/" + args[actionArgIdx], true, true));
                }


                double time = DateTime.Now.Subtract(start).TotalSeconds;
               

                Console.WriteLine($"Finished in {time} seconds");
                Console.WriteLine("Press ENTER to continute...");
                Console.ReadLine();
           
        }
        
    }
}
