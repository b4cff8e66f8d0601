/*
 * Keeps string settings in two parallel lists, where a key and its value share an index, and
 * persists them to a text file. Load reads that file, or calls Generate to create one holding a
 * fresh PlayerID when none exists yet. Save writes every pair back in list order.
 */
namespace UnrealEstate.Configs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using JallaNo.JaldeBex.Components;

    public class Configurations : IConfig
    {
        /// <summary>
        /// The plain file the configuration is kept in: one "key=value" line a setting.
        /// </summary>
        public string FilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "UnrealEstate", "Configurations.txt");

        /// <summary>
        /// Index i here matches index i in Values, and Add and Remove keep both lists in step.
        /// </summary>
        private List<string> Keys { get; set; }

        private List<string> Values { get; set; }

        public Configurations()
        {
            this.Keys = new List<string>();
            this.Values = new List<string>();
        }

        /// <summary>
        /// An existing key is overwritten in place, so each key appears once and keeps its
        /// position.
        /// </summary>
        public void Add(string key, string value)
        {
            if (this.Keys.Contains(key))
            {
                this.Values[this.Keys.IndexOf(key)] = value;
            }
            else
            {
                this.Keys.Add(key);
                this.Values.Add(value);
            }
        }

        public void Remove(string key)
        {
            if (this.Keys.Contains(key))
            {
                // Values is removed first because its index comes from Keys; removing the key
                // first would make the next IndexOf return -1.
                this.Values.RemoveAt(this.Keys.IndexOf(key));
                this.Keys.RemoveAt(this.Keys.IndexOf(key));
            }
        }

        public string GetValue(string key)
        {
            if (this.Keys.Contains(key))
            {
                return this.Values[this.Keys.IndexOf(key)];
            }

            return null;
        }

        public string GetKeyByPosition(int i)
        {
            // An index at or past the count gives null.
            if (this.Keys.Count > i)
            {
                return this.Keys[i];
            }

            return null;
        }

        public string GetValueByPosition(int i)
        {
            if (this.Values.Count > i)
            {
                return this.Values[i];
            }

            return null;
        }

        public int GetCount()
        {
            return this.Keys.Count;
        }

        /// <summary>
        /// Entries read here are merged into whatever the lists already hold, and a key repeated in
        /// the file ends with its last value.
        /// </summary>
        public void Load()
        {
            if (!File.Exists(this.FilePath))
            {
                this.Generate();
                return;
            }

            foreach (string line in File.ReadAllLines(this.FilePath))
            {
                // The split is on the first '=', so "a=b=c" gives key "a" and value "b=c"; a line
                // with no '=' (split -1) or starting with '=' (split 0) is skipped.
                int split = line.IndexOf('=');
                if (split > 0)
                {
                    this.Add(line.Substring(0, split), line.Substring(split + 1));
                }
            }
        }

        public void Save()
        {
            var lines = new List<string>();
            for (int i = 0; i < this.GetCount(); i++)
            {
                lines.Add(this.Keys[i] + "=" + this.Values[i]);
            }

            // The UnrealEstate folder may not exist yet, and WriteAllLines throws if the directory
            // is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(this.FilePath));
            File.WriteAllLines(this.FilePath, lines);
        }

        public void Generate()
        {
            // Clearing first means the new file holds only the generated PlayerID line.
            this.Keys.Clear();
            this.Values.Clear();
            this.Add("PlayerID", Guid.NewGuid().ToString());
            this.Save();
        }
    }
}
