/*
 * Scrolls the texture of this object's RawImage material vertically, moving the offset forward
 * every frame by elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeiJiUIRoll : MonoBehaviour
{
    public float rollTime = 5f;

    public Material material;

    void Start()
    {
        // Any material assigned in the inspector is replaced by the RawImage's material here.
        material = transform.GetComponent(typeof(RawImage)).GetComponent<RawImage>().material;
    }

    void Update()
    {
        if (material != null)
        {
            // The y offset is Time.time / rollTime, so one texture height passes per rollTime
            // seconds. With the default 5, the offset is 0.5 at 2.5 seconds.
            material.SetTextureOffset("_MainTex", new Vector2(0, Time.time / rollTime));
        }
    }
}
