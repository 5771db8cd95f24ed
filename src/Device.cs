/*
 * An item that caches its Animator on Awake for other code to drive.
 */
using UnityEngine;

public class Device : Item
{
    public Animator animator { get; private set; }

    void Awake()
    {
        animator = GetComponent<Animator>();
    }
}
