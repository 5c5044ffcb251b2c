using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Xunit;

namespace SimpleInstaller.Tests
{
    // One class: every test runs the program's entry point and sets the console.
    public class AppTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("simpleinstaller").FullName;

        private string outDir
        {
            get
            {
                return dir + "/out";
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Writes PATH/NAME.si whose files are served from this folder by file:// URLs.
        private void WritePackage(string name, Dictionary<string, string> files)
        {
            Dictionary<string, string> urls = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> kvp in files)
            {
                string source = dir + "/source" + urls.Count;
                File.WriteAllText(source, kvp.Value);
                urls[kvp.Key] = new Uri(source).AbsoluteUri;
            }
            File.WriteAllText(dir + "/" + name + ".si", JsonConvert.SerializeObject(new { name = "Demo", version = "1.2", author = "Ann", description = "A demo", readme = "README.md", files = urls }));
        }

        // Runs the program as its own process would: App's switches start unset and ENTER comes at once.
        private static string Run(params string[] args)
        {
            MethodInfo main = typeof(Installer).Assembly.EntryPoint;
            foreach (FieldInfo field in main.DeclaringType.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            Console.SetIn(new StringReader(""));
            main.Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { args }, null);
            return printed.ToString();
        }

        [Fact]
        public void InstallWritesReadmeFilesAndLog()
        {
            WritePackage("demo", new Dictionary<string, string> { ["a.txt"] = "alpha", ["lib/b.txt"] = "beta" });
            Run("/i", "demo", "/p", dir, "/o", outDir);
            Run("/i", "demo", "/p", dir, "/o", outDir); // a second install starts the log anew

            Assert.Equal("# Demo v1.2 by Ann\n## A demo\n", File.ReadAllText(outDir + "/demo/README.md"));
            Assert.Equal("alpha", File.ReadAllText(outDir + "/demo/demo/a.txt"));
            Assert.Equal("beta", File.ReadAllText(outDir + "/demo/demo/lib/b.txt"));
            Assert.Equal(new[] { "Wrote file to a.txt", "Wrote file to lib/b.txt" }, File.ReadAllLines(outDir + "/demo/demo.silog"));
        }

        [Fact]
        public void InstallRefusesEntryOutsideOutputFolder()
        {
            WritePackage("evil", new Dictionary<string, string> { ["../../evil.txt"] = "bad" });

            Assert.Throws<InvalidDataException>(() => Run("/i", "evil", "/p", dir, "/o", outDir));
            Assert.Empty(Directory.GetFiles(dir, "evil.txt", SearchOption.AllDirectories));
        }

        [Fact]
        public void UninstallRemovesWhatInstallWrote()
        {
            WritePackage("demo", new Dictionary<string, string> { ["lib/b.txt"] = "beta" });
            Run("/i", "demo", "/p", dir, "/o", outDir);
            Run("/u", "demo", "/p", dir, "/o", outDir);

            Assert.False(Directory.Exists(outDir + "/demo"));
            Run("/u", "demo", "/p", dir, "/o", outDir); // nothing left to remove: no error
        }

        [Fact]
        public void HelpPrintsBothForms()
        {
            string printed = Run("/?");

            Assert.Contains("/i NAME /p PATH /o OUTPUT", printed);
            Assert.Contains("/u NAME /p PATH /o OUTPUT", printed);
        }
    }
}
