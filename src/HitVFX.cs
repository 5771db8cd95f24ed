/*
 * Base for hit effects that subclasses trigger through Execute.
 */
using UnityEngine;

public abstract class HitVFX : MonoBehaviour
{
    public abstract void Execute();
}
