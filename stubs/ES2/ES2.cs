// Stand-in for Easy Save 2 (ES2): values saved under "file?tag=name" identifiers, kept in memory.
using System.Collections.Generic;

public static class ES2
{
    static readonly Dictionary<string, object> store = new Dictionary<string, object>();

    public static void Save<T>(T value, string identifier) { store[identifier] = value; }

    public static T Load<T>(string identifier)
    {
        return store.TryGetValue(identifier, out object value) ? (T)value : default(T);
    }

    public static bool Exists(string identifier) { return store.ContainsKey(identifier); }

    public static void Delete(string identifier) { store.Remove(identifier); }

    internal static void Clear() { store.Clear(); }
}
