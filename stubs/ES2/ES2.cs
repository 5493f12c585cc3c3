// Stand-in for Easy Save 2 (ES2): values saved under "file?tag=name" identifiers. Each file is kept
// in EngineHost.saveFolder, read on first use and written on every Save and Delete.
using System.Collections.Generic;
using UnityEngine;

public static class ES2
{
    const string Tag = "?tag=";
    static readonly Dictionary<string, Dictionary<string, object>> files = new Dictionary<string, Dictionary<string, object>>();

    public static void Save<T>(T value, string identifier)
    {
        Values(identifier, out string file, out string tag)[tag] = value;
        EngineHost.WriteSave(file, files[file]);
    }

    public static T Load<T>(string identifier)
    {
        return Values(identifier, out _, out string tag).TryGetValue(tag, out object value) ? (T)value : default(T);
    }

    public static bool Exists(string identifier) { return Values(identifier, out _, out string tag).ContainsKey(tag); }

    public static void Delete(string identifier)
    {
        Values(identifier, out string file, out string tag).Remove(tag);
        EngineHost.WriteSave(file, files[file]);
    }

    internal static void Forget() { files.Clear(); }

    static Dictionary<string, object> Values(string identifier, out string file, out string tag)
    {
        int at = identifier.IndexOf(Tag);
        file = at < 0 ? identifier : identifier.Substring(0, at);
        tag = at < 0 ? "" : identifier.Substring(at + Tag.Length);
        if (!files.TryGetValue(file, out Dictionary<string, object> values))
        {
            files[file] = values = EngineHost.ReadSave(file);
        }
        return values;
    }
}
