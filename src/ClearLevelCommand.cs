/*
 * Strips every buff and debuff from each Player in the scene, first setting each one's
 * TimeOfEffect to its TimePassed. It then keeps the command retained for half a second before
 * releasing it.
 */
using System.Collections;
using strange.extensions.command.impl;
using UnityEngine;
using strange.extensions.dispatcher.api;

public class ClearLevelCommand : BaseCommand 
{
    public override void Execute()
    {
		Retain();

        foreach (Player p in GameObject.FindObjectsOfType<Player>())
        {
            // Looping over a ToArray copy lets the loop remove entries from the live list without
            // breaking the enumeration.
            foreach(BuffSkill buff in p.buffs.ToArray())
            {
                buff.TimeOfEffect = buff.TimePassed;
                p.buffs.Remove(buff);    
            }

            foreach (DebuffSkill debuff in p.debuffs.ToArray())
            {
                debuff.TimeOfEffect = debuff.TimePassed;
                p.debuffs.Remove(debuff);
            }
        }

        // Release only happens inside this coroutine, so anything waiting on this command resumes
        // after 0.5 s.
        CoroutineExecutor.instance.Execute(waitForBuffs());
    }

    IEnumerator waitForBuffs()
    {
        yield return new WaitForSeconds(0.5f);
        Release();
    }
}
