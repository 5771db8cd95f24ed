/*
 * A serializable pair of strings, key and value, set together by its only constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveObjectStringString
{
  public string key;
  public string value;

  public SaveObjectStringString(string _key, string _value){
    key = _key;
    value = _value;
  }
}
