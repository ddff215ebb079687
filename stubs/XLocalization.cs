// Stand-in for the XLocalization plug-in: texts come from the key=text table Localization.txt
// beside the program; a key that is not there comes back unchanged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class XLocalization
{
    static Dictionary<string, string> _texts;

    public static string Get(string key)
    {
        _texts ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization.txt"))
            .Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
        return _texts.TryGetValue(key, out string text) ? text : key;
    }
}
