// Stand-in for Silverlight's System.IO.IsolatedStorage.IsolatedStorageSettings (Windows Phone 8): the app's key/value
// settings, kept in a file of the app's isolated store (the real .NET IsolatedStorageFile) and saved on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings settings;
        private static Application loadedFor;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // one per app run: a new Application reads the file again, as a new process on the phone does
        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (settings == null || loadedFor != Application.Current)
                {
                    settings = new IsolatedStorageSettings();
                    loadedFor = Application.Current;
                }
                return settings;
            }
        }

        private IsolatedStorageSettings()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                {
                    return;
                }
                using (StreamReader r = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = r.ReadLine()) != null)
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                    }
                }
            }
        }

        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                values[key] = value;
                // Each change is written at once here, while the phone's class writes only on Save
                // or when the app ends.
                Save();
            }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
            Save();
        }

        public bool Remove(string key)
        {
            bool removed = values.Remove(key);
            if (removed)
            {
                Save();
            }
            return removed;
        }

        private void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                // Values are stored as text and come back as strings after a reload, unlike the
                // phone's class, which serializes them and keeps their types.
                sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(Convert.ToString(kv.Value) ?? "")).Append('\n');
            }
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter w = new StreamWriter(store.OpenFile(FileName, FileMode.Create, FileAccess.Write)))
            {
                w.Write(sb.ToString());
            }
        }
    }
}
