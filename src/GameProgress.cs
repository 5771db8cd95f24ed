using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

/// <summary>
/// A subquest record; num and previousSubquestNum are the saved form of the link, with
/// previousSubquest holding the object reference.
/// </summary>
[Serializable]
public class SubQuest
{  
    public  int num; // Number for save
    public string name;

    public int previousSubquestNum; // Number for save
    public SubQuest previousSubquest; // Previous subquest 

    public bool passed;

    public List<string> targets = new List<string>();
    
     
}



/// <summary>
/// A quest record with the same num/previous pairing as SubQuest, plus the subquests it contains.
/// </summary>
[Serializable]
public class Quest
{
    public int num; // Number for save
    public string name;

    public int previousQuestNum; // Number for save
    public Quest previousQuest; // Previous quest 

    public bool passed;
    
  
    public List<SubQuest> subquests= new List<SubQuest>();
}
