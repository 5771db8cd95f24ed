/*
 * Hit effect whose Execute returns at once without doing anything.
 */
using UnityEngine;

public class NoneHitVFX : HitVFX
{
    public override void Execute()
    {
        return;
    }
}
