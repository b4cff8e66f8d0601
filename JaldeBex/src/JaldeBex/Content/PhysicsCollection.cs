/*
 * Stores physics body definitions under unique string keys in a list, searched linearly on each
 * call. Add rejects a key that is already present. Remove and PhysicsBodydef throw when no entry
 * matches, so callers check ContainsPhysics first when a key may be absent.
 */
using PhysicsEngine.Files;
using System;
using System.Collections.Generic;

namespace JaldeBex.Content
{
    public class PhysicsCollection
    {
        private List<PhysicsEntry> Physics { get; set; }
        public PhysicsCollection()
        {
            Physics = new List<PhysicsEntry>();
        }
        public void Add(string key, Bodydef body)
        {
            // Keys are compared with string ==, so matching is exact and case-sensitive.
            if (ContainsPhysics(key))
                throw new Exception("Content Cache already contains the physics for key of " + key);

            Physics.Add(new PhysicsEntry()
            {
                Key = key,
                Body = body
            });
        }
        public void Remove(string key)
        {
            // Only the first match is removed; Add keeps keys unique, so there is at most one.
            for(int a = 0; a < Physics.Count; a++)
            {
                if(Physics[a].Key == key)
                {
                    Physics.RemoveAt(a);
                    return;
                }
            }
            throw new Exception("Could not find the physics requested.");
        }
        public bool ContainsPhysics(string key)
        {
            for (int a = 0; a < Physics.Count; a++)
                if (Physics[a].Key == key)
                    return true;
            
            return false;
        }
        public Bodydef PhysicsBodydef(string key)
        {
            foreach(var entry in Physics)
            {
                if(entry.Key == key)
                {
                    return entry.Body;
                }
            }
            throw new Exception("Could not find the physics being searched for");
        }
    }

    /// <summary>
    /// Pairs a key with its body definition.
    /// </summary>
    public class PhysicsEntry
    {
        public string Key { get; set; }
        public Bodydef Body { get; set; }
    }
}
