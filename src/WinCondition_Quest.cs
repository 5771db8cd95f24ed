/*
 * Lets outside code win the level by calling AllQuestPassed.
 */
using UnityEngine;

public class WinCondition_Quest : MonoBehaviour 
{
    public void AllQuestPassed()
    {
        GameManager.instance.Win();
    }
}
