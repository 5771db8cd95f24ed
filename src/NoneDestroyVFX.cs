/*
 * Destruction effect whose Execute returns at once without doing anything.
 */
using UnityEngine;

public class NoneDestroyVFX : DestroyVFX
{
    public override void Execute()
    {
        return;
    }
}
