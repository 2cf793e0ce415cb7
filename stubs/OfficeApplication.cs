// Stand-in for a running Word or Excel (reached through COM on Windows), kept in a file:
// first line its version; each further line one command bar, tab-separated:
// "builtin" or "custom", the bar's name, and optionally "customized" or "protected".
using System.Collections.Generic;
using System.IO;
using System.Linq;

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

        public CommandBars CommandBars => new CommandBars(Bars);

        internal void Save()
        {
            File.WriteAllLines(path, new[] { Version }.Concat(Bars.Select(bar => bar.Line)));
        }
    }
}
