/*
 * Temporarily swaps an object's material for a glow material and puts the original back
 * afterwards. Awake caches the renderer and its current material, and starts a glow when
 * playOnAwake is set. Each Glow overload stores this run's pulse speed and colour, resets the tick
 * counter and schedules GlowUpdate with InvokeRepeating. The first tick calls Begin, which fills
 * the glow material from the cached one, and the second calls End and then the optional callback.
 * Clear ends a glow early without running the callback.
 */
using System;
using UnityEngine;

public class GlowModel : MonoBehaviour
{
    [SerializeField]
    private  Material glowMaterial;
    [SerializeField]
    private  Color color;
    [SerializeField]
    private  float pulseSpeed;
    [SerializeField]
    private bool playOnAwake = true;

    [Header("Default:")]
    [SerializeField]
    private float timeGlow = 1;

    /// <summary>
    /// Holds 0 before the first tick, 1 while the glow material is shown and 2 once the original is
    /// back.
    /// </summary>
    int countGlowUpdate;
    /// <summary>
    /// Captured once in Awake, and End restores exactly this material. A material assigned to the
    /// renderer later is therefore replaced by it when the next glow ends.
    /// </summary>
    Material oldMaterial;
    Renderer renderer;
    System.Action endGlowDeligate;

    /// <summary>
    /// Holds the values for the current run, set by Glow and read by Begin.
    /// </summary>
    float pulseSpeedResult;
    Color colorResult;
    

    void Awake()
    {
        renderer = GetComponent<Renderer>();
        oldMaterial = renderer.material;
        if (playOnAwake)
            Glow();
    }


    /// <summary>
    /// The first tick, at time 0, applies the glow and the second tick restores it, so the glow
    /// lasts one interval of timeGlow. endGlowDeligate is invoked once the original is restored.
    /// </summary>
    void GlowUpdate()
    {
        if (countGlowUpdate == 0)
        {
            Begin();
        }
        else if (countGlowUpdate == 1)
        {
            End();
            CancelInvoke("GlowUpdate");
            countGlowUpdate++;
            if (endGlowDeligate != null)
                endGlowDeligate();
            return;
        }
        countGlowUpdate++;
    }

    /// <summary>
    /// Copies the original's main, bump and _Illum textures, when present, onto the glow shader's
    /// _Diffuse, _Normal and _Specular slots so the glowing object keeps its look. It then sets the
    /// tint, pulse speed and fresnel colour.
    /// </summary>
    void Begin()
    {
        renderer.material = glowMaterial;
        if (oldMaterial.mainTexture != null)
            renderer.material.SetTexture("_Diffuse", oldMaterial.mainTexture);
        if (oldMaterial.GetTexture("_BumpMap") != null)
            renderer.material.SetTexture("_Normal", oldMaterial.GetTexture("_BumpMap"));
        if (oldMaterial.GetTexture("_Illum") != null)
            renderer.material.SetTexture("_Specular", oldMaterial.GetTexture("_Illum"));
        renderer.material.SetColor("_Color", oldMaterial.color);
        renderer.material.SetFloat("_Pulse_Speed", pulseSpeedResult);
        renderer.material.SetColor("_Fresnel_Color", colorResult);
    }

    void End()
    {
        renderer.material = oldMaterial;
    }

    /// <summary>
    /// Uses the serialized timeGlow, pulseSpeed and color. With the default timeGlow of 1, the
    /// original material returns about one second after the call.
    /// </summary>
    public void Glow(System.Action endGlowDeligate = null)
    {
        countGlowUpdate = 0;
        pulseSpeedResult = pulseSpeed;
        colorResult = color;
        this.endGlowDeligate = endGlowDeligate;
        InvokeRepeating("GlowUpdate", 0, timeGlow);
    }

    /// <summary>
    /// This overload uses the serialized colour.
    /// </summary>
    public void Glow(float timeGlow, System.Action endGlowDeligate = null)
    {
        // The timeGlow parameter hides the field, so the serialized duration stays unchanged for
        // later calls.
        countGlowUpdate = 0;
        this.endGlowDeligate = endGlowDeligate;
        pulseSpeedResult = pulseSpeed;
        colorResult = color;

        InvokeRepeating("GlowUpdate", 0, timeGlow);
    }


    /// <summary>
    /// Overrides the pulse speed for this run only, since the parameter hides the serialized field.
    /// </summary>
    public void Glow(float timeGlow, float pulseSpeed, System.Action endGlowDeligate = null)
    {
        countGlowUpdate = 0;
        pulseSpeedResult = pulseSpeed;
        colorResult = color;
        this.endGlowDeligate = endGlowDeligate;
        InvokeRepeating("GlowUpdate", 0, timeGlow);
    }

    /// <summary>
    /// Overrides the fresnel colour for this run only and leaves the serialized color untouched.
    /// </summary>
    public void Glow(float timeGlow, Color color, System.Action endGlowDeligate = null)
    {
        countGlowUpdate = 0;
        pulseSpeedResult = pulseSpeed;
        colorResult = color;
        this.endGlowDeligate = endGlowDeligate;
        InvokeRepeating("GlowUpdate", 0, timeGlow);
    }

    /// <summary>
    /// Restores the original material and cancels pending ticks without calling endGlowDeligate.
    /// countGlowUpdate is reset by the next Glow call.
    /// </summary>
    public void Clear()
    {
        End();
        CancelInvoke("GlowUpdate");
    }
}
