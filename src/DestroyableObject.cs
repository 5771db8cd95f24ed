/*
 * A damageable scene object that changes its look in two stages. The first hit that leaves HP
 * above zero swaps child meshes and materials from the full-HP lists to the one-hit lists.
 * Reaching zero HP swaps them to the destroyed lists, hides particle systems and plays the destroy
 * effect. The lists pair up by index, so entry i of each stage replaces entry i of the stage
 * before.
 */
using System.Collections.Generic;
using UnityEngine;

public class DestroyableObject : IngameObject
{
    [SerializeField]
    private int MaxHP;

    [SerializeField]
    private List<Mesh> meshFullHP;

    [SerializeField]
    private List<Mesh> meshOneHit;

    [SerializeField]
    private List<Mesh> meshDestroyed;

    [SerializeField]
    private List<Material> matFullHP;

    [SerializeField]
    private List<Material> matOneHit;

    [SerializeField]
    private List<Material> matDestroyed;

    private DestroyVFX destroyVFX;
    private HitVFX hitVFX;

    private bool firstTimeHit = false;

    protected override void Awake()
    {
        base.Awake();
        base.tag = "DestroyableObject";

        destroyVFX = GetComponent<DestroyVFX>();
        hitVFX = GetComponent<HitVFX>();

        firstTimeHit = false;

        if (meshOneHit.Count != meshDestroyed.Count && meshDestroyed.Count != matOneHit.Count && meshDestroyed.Count != matDestroyed.Count)
        {
            Log.Error("Prefab " + name + " destroyable objects params error!");
        }
    }

    /// <summary>
    /// Puts the serialized MaxHP into the base stats and starts the object at full health.
    /// </summary>
    public override void DefaultStats()
    {
        base.DefaultStats();
        baseParams.MaxHP = this.MaxHP;
        baseParams.HP = this.MaxHP;
    }

    public override void HitDamage(AttackInfo attackInfo)
    {
        base.HitDamage(attackInfo);

        // A hit that leaves HP at its maximum changes nothing.
        if (resultParams.HP == resultParams.MaxHP)
        {
            return;
        }

        if (resultParams.HP > 0 && firstTimeHit == false)
        {
            // firstTimeHit makes the one-hit swap run at most once; later hits that don't kill
            // change nothing.
            firstTimeHit = true;

            foreach (var item in GetComponentsInChildren<MeshFilter>())
            {
                // Children whose mesh is not in meshFullHP keep their mesh.
                int index = meshFullHP.IndexOf(item.sharedMesh);

                if (index == -1)
                {
                    continue;
                }

                item.mesh = meshOneHit[index];
            }            

            foreach (var item in GetComponentsInChildren<Renderer>())
            {
                int index = matFullHP.IndexOf(item.sharedMaterial);

                if (index == -1)
                {
                    continue;
                }

                item.material = matOneHit[index];
            }

            hitVFX.Execute();
        }
        else if (resultParams.HP <= 0)
        {
            // A first hit that already kills also runs the one-hit swap, because the destroyed
            // swap below looks meshes and materials up in the one-hit lists.
            if (firstTimeHit == false)
            {
                firstTimeHit = true;

                foreach (var item in GetComponentsInChildren<MeshFilter>())
                {
                    int index = meshFullHP.IndexOf(item.sharedMesh);

                    if (index == -1)
                    {
                        continue;
                    }

                    item.mesh = meshOneHit[index];
                }

                foreach (var item in GetComponentsInChildren<Renderer>())
                {
                    int index = matFullHP.IndexOf(item.sharedMaterial);

                    if (index == -1)
                    {
                        continue;
                    }

                    item.material = matOneHit[index];
                }

                hitVFX.Execute();
            }

            foreach (var item in GetComponentsInChildren<MeshFilter>())
            {
                int index = meshOneHit.IndexOf(item.sharedMesh);

                if (index == -1)
                {
                    continue;
                }

                item.mesh = meshDestroyed[index];
            }

            foreach (var item in GetComponentsInChildren<Renderer>())
            {
                int index = matOneHit.IndexOf(item.sharedMaterial);

                if (index == -1)
                {
                    continue;
                }

                item.material = matDestroyed[index];
            }

            // Hides every child particle system on destruction.
            foreach (var item in GetComponentsInChildren<ParticleSystem>())
            {
                item.gameObject.SetActive(false);
            }

            destroyVFX.Execute();
        }
    }
}
