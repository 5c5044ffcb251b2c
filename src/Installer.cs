/*
 * Installs a package by reading the name.si JSON manifest from the package directory and writing a
 * readme header into the output directory. It then downloads every listed file with WebClient into
 * output/name, logging each write to output/name.silog. InitializeInstall builds the config with
 * overwrite set and runs Create before Install is called. EnsureInside throws for a readme or file
 * entry whose resolved path leaves its target directory.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Net;
using System.IO;

namespace SimpleInstaller
{
    public class Installer
    {
        public static InstallConfig InitializeInstall(string name, string path, string output)
        {
            InstallConfig config = new InstallConfig(name, path, output, false, true) ;
            config.Create();
            return config;
        }

        public static void Uninstall(InstallConfig config)
        {
            config.Delete();
        }

        public static void Install(InstallConfig config)
        {
            // Strips the trailing '/NAME' from path to get the package directory: path 'pkgs/app'
            // with name 'app' gives namelength 4, idx 4 and root 'pkgs'.
            int namelength = config.name.Length + 1;
            int idx = config.path.Length - namelength;
            string root = config.path.Remove(idx);

            // In that example the manifest read is pkgs/app.si.
            string json = File.ReadAllText(root + "/" + config.name + ".si");

            // Newtonsoft fills InstallPackage's public fields by matching JSON property names.
            InstallPackage parsedPackage = JsonConvert.DeserializeObject<InstallPackage>(json);

            string readme_output = config.output + "/" + parsedPackage.readme;
            EnsureInside(config.output, readme_output);

            File.Create(readme_output).Close();
            // The header is Markdown: a '#' line with name, version and author, then a '##' line
            // with the description.
            File.WriteAllText(readme_output, 
                "# " 
                + parsedPackage.name 
                + " v" 
                + parsedPackage.version 
                + " by " 
                + parsedPackage.author 
                + "\n## " 
                + parsedPackage.description + "\n");

            using WebClient wc = new WebClient();

            foreach (KeyValuePair<string, string> kvp in parsedPackage.files)
            {
                // Each value is a URL whose whole body is loaded into memory before its key, a
                // relative path, is checked and written.
                byte[] bytes = wc.DownloadData(kvp.Value); 
                string outputFile = config.output + "/" + config.name + "/" + kvp.Key;
                EnsureInside(config.output + "/" + config.name, outputFile);
                // Finds the parent directory of the target so that a key like 'bin/tool.exe' gets
                // its bin folder created first.
                int lastSlash = outputFile.LastIndexOf('/');

                if (lastSlash != -1)
                {
                    if (!Directory.Exists(outputFile.Substring(0, lastSlash)))
                    {
                        Console.WriteLine("Creating " + outputFile.Substring(0, lastSlash) + "...");
                        Directory.CreateDirectory(outputFile.Substring(0, lastSlash));
                    }
                }

                File.WriteAllBytes(outputFile, bytes);
                // The log records the manifest key, not the full output path.
                File.AppendAllText(config.output + "/" + config.name + ".silog", "Wrote file to " + kvp.Key + "\n");
            }
        }

        private static void EnsureInside(string baseDir, string candidate)
        {
            // Appending a separator after trimming makes the prefix test match whole directory
            // names: base 'out' becomes '.../out/' plus a separator, so '.../outside/x' fails and
            // '.../out/x' passes.
            string fullBase = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(candidate);
            // The comparison ignores case, and the exception ends Install before that entry is
            // written.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Package entry points outside of " + baseDir + ": " + candidate);
            }
        }

  
    }

    /// <summary>
    /// Shape of the .si manifest; files maps relative output paths to download URLs.
    /// </summary>
    public class InstallPackage
    {
        public string name;
        public string version;
        public string author;
        public string description;
        public string readme;
        public Dictionary<string, string> files; 
       
    }

}
