/*
 * Wraps a Dictionary behind Add, ContainsKey, Remove and an indexer, and implements ISerializable
 * so that each entry is written as a named value.
 */
using System.Collections.Generic;

[System.Serializable]
public class MyJsonDictionary<K,V> : System.Runtime.Serialization.ISerializable
{
  System.Collections.Generic.Dictionary<K, V> dict = new System.Collections.Generic.Dictionary<K, V>();

  public MyJsonDictionary() { }

  public void
      GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                    System.Runtime.Serialization.StreamingContext context)
  {
    foreach (K key in dict.Keys)
    {
      // The entry name is the key's ToString, so two keys with the same string form would give
      // duplicate names, which AddValue rejects.
      info.AddValue(key.ToString(), dict[key]);
    }
  }

  public void Add(K key, V value)
  {
    dict.Add(key, value);
  }
  public bool ContainsKey(K key)
  {
    return dict.ContainsKey(key);
  }
  public void Remove(K key)
  {
    dict.Remove(key);
  }
  public V this[K index]
  {
    get { return dict[index]; }
    set { dict[index] = value; }
  }
}
