// Stand-in for a running Word or Excel (reached through COM on Windows), kept in a file:
// first line its version; each further line one command bar, tab-separated:
// "builtin" or "custom", the bar's name, and optionally "customized" or "protected".
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Office
{
    public class OfficeApplication
    {
        private readonly string path;

        internal readonly List<CommandBar> Bars = new List<CommandBar>();

        public OfficeApplication(string path)
        {
            this.path = path;
            string[] lines = File.ReadAllLines(path);
            Version = lines[0];
            foreach (string line in lines.Skip(1))
            {
                Bars.Add(new CommandBar(this, line.Split('\t')));
            }
        }

        public string Version { get; }

        // Throws, as a call on an application that has since closed does, once its file is gone.
        public CommandBars CommandBars => File.Exists(path) ? new CommandBars(Bars) : throw new COMException("The application is no longer running.");

        internal void Save()
        {
            File.WriteAllLines(path, new[] { Version }.Concat(Bars.Select(bar => bar.Line)));
        }
    }
}
