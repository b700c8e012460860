// Stand-in for the Torrimex Toolkit's LanguageTranslation library, which can't be had here.
// LT.Get returns the text of a key, read from the key=value string tables (*.strings) beside the running program.
using System;
using System.Collections.Generic;
using System.IO;

namespace Torrimex.Toolkit.LanguageTranslation
{
    public static class LT
    {
        static Dictionary<string, string> _Texts = new Dictionary<string, string>();
        static LT()
        {
            foreach (string fileName in Directory.GetFiles(AppContext.BaseDirectory, "*.strings"))
                foreach (string line in File.ReadAllLines(fileName))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        _Texts[line.Substring(0, equals)] = line.Substring(equals + 1);
                }
        }

        public static string Get(string key)
        {
            return _Texts[key];
        }
    }
}
