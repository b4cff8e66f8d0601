namespace UnrealEstate.Configs
{
    using System.Collections.Generic;

    public class Configurations
    {
        private List<string> Keys { get; set; }

        private List<string> Values { get; set; }

        public Configurations()
        {
            this.Keys = new List<string>();
            this.Values = new List<string>();
        }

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
    }
}
