/*
 * Scales this object and each ParticleSystem under it, including its own, to particleScale. This
 * happens once in Awake and again every frame, and each system is switched to local scaling.
 */
using UnityEngine;
public class PSScale : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    ParticleSystem[] ps;
    void Awake()
    {
        ps = transform.GetComponentsInChildren<ParticleSystem>();
        if (alsoScaleGameobject)
        {
            this.transform.localScale = Vector3.one * particleScale;
        }
    }
    void Update()
    {
        // A negative value stops the per-frame update, and values already applied stay in place.
        if (particleScale < 0) { return; }

        if (alsoScaleGameobject)
        {
            this.transform.localScale = Vector3.one * particleScale;
        }

        foreach (var p in ps)
        {
            var main = p.main;
            main.scalingMode = ParticleSystemScalingMode.Local;
            p.transform.localScale = new Vector3(particleScale, particleScale, particleScale);
        }
    }
}
