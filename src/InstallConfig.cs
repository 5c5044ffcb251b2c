/*
 * Holds one install's name, package path, output directory and the completed and overwrite flags,
 * with both paths normalized to forward slashes. Create prepares a directory named after the
 * package inside output and a name.silog log beside it. Delete removes that directory again.
 * Installer builds one config per run and calls Create before installing or Delete for an
 * uninstall.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace SimpleInstaller
{
    public class InstallConfig
    {
        private string pname;
        private string ppath;
        private bool pcompleted;
        private bool poverwrite;
        private string poutput;

        public string name
        {
            get
            {
                return pname;
            }
        }

        public string path
        {
            get
            {
                return ppath;
            }
        }

        public string output
        {
            get
            {
                return poutput;
            }
        }

        public bool completed
        {
            get
            {
                return pcompleted;
            }
        }

        public bool overwrite
        {
            get
            {
                return poverwrite;
            }
        }

        public InstallConfig(string _name, string _path, string _output, bool _completed, bool _overwrite)
        {
            pname = _name;
            // Backslashes become forward slashes so the '/' joins here and Installer's path
            // arithmetic also work on Windows-style input.
            ppath = _path.Replace("\\", "/");
            pcompleted = _completed;
            poverwrite = _overwrite;
            poutput = _output.Replace("\\", "/");
        }

        public void Create()
        {
            // A completed config without overwrite is left untouched on disk.
            if (completed && !overwrite)
            {

            } else if(overwrite)
            {
                // File.Create truncates an existing log to empty, while CreateDirectory keeps an
                // existing directory and the files already in it.
                Directory.CreateDirectory(output + "/" + name);
                File.Create(output + "/" + name + ".silog").Close();
            }else
            {
                        // Without overwrite, only missing pieces are created, so an existing log
                        // keeps its contents.
                        if (!Directory.Exists(output + "/" + name))
                {
                    Directory.CreateDirectory(output + "/" + name);
                }

                        if (!File.Exists(output + "/" + name + ".silog"))
                {
                    File.Create(output + "/" + name + ".silog").Close();
                }
            }

            
        }

        public void Delete()
        {
            Console.WriteLine(output + "/" + name);
            if (Directory.Exists(output + "/" + name))
            {
                foreach(string f in Directory.GetFiles(output + "/" + name))
                {
                    File.Delete(f);
                }
                // The recursive delete also removes subdirectories; the .silog log lies outside
                // this directory and stays.
                Directory.Delete(output + "/" + name, true);
                
            }
        }


    }
}
