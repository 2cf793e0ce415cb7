// Stand-in for Office's type library (Office.CommandBars and Office.CommandBar, reached through COM
// on Windows): the command bars of the stand-in application, each change written to its file at once.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Office
{
    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars;

        internal CommandBars(List<CommandBar> bars)
        {
            this.bars = bars;
        }

        public IEnumerator GetEnumerator()
        {
            return bars.GetEnumerator();
        }
    }

    public class CommandBar
    {
        private readonly OfficeApplication application;
        private string flag;

        internal CommandBar(OfficeApplication application, string[] fields)
        {
            this.application = application;
            BuiltIn = fields[0] == "builtin";
            NameLocal = fields[1];
            flag = fields.Length > 2 ? fields[2] : string.Empty;
        }

        public bool BuiltIn { get; }

        public string NameLocal { get; }

        internal string Line => (BuiltIn ? "builtin" : "custom") + "\t" + NameLocal + (flag == string.Empty ? string.Empty : "\t" + flag);

        public void Reset()
        {
            Refuse();
            flag = string.Empty;
            application.Save();
        }

        /// <summary>
        /// Built-in bars are deleted here like custom ones, unlike Office, where calling Delete on
        /// a built-in command bar fails with an error.
        /// </summary>
        public void Delete()
        {
            Refuse();
            application.Bars.Remove(this);
            application.Save();
        }

        private void Refuse()
        {
            if (flag == "protected")
            {
                throw new InvalidOperationException("The command bar " + NameLocal + " cannot be changed.");
            }
        }
    }
}
