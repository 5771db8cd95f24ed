/*
 * Base for destruction effects that subclasses trigger through Execute.
 */
using UnityEngine;

public abstract class DestroyVFX : MonoBehaviour
{
    public abstract void Execute();
}
