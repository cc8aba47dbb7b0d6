/*
 * Shrinks every child particle system, including inactive ones, on screens narrower than the
 * design aspect ratio. Awake records each particle's original scale, and Start scales from that
 * recorded value once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIParticleScale : MonoBehaviour
{
    private List<ScaleData> scaleDatas = null;

    //竖版缩小比例
    public bool isVertical = false;

    private void Awake()
    {
        scaleDatas = new List<ScaleData>();
        ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>(true);
        foreach (var particle in particles)
        {
            scaleDatas.Add(new ScaleData
            {
                transform = particle.transform,
                beginScale = particle.transform.localScale,
            });
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        float designViewW = 1280;
        float designViewH = 720;

        if (isVertical)
        {
            designViewW = 720;
            designViewH = 1280;
        }
        // The design ratio is 1280/720 ≈ 1.778 for landscape, or 720/1280 = 0.5625 when isVertical
        // is set.
        float designViewRatio = designViewW / designViewH;

        float screenRatio = (float)Screen.width / Screen.height;

        foreach(var info in scaleDatas)
        {
            // Particles destroyed after Awake are skipped.
            if(info.transform!=null)
            {
                // For example, on a 4:3 screen the ratio 1.333 / 1.778 gives a scale of 0.75. On
                // 1080x2340 in vertical mode, 0.4615 / 0.5625 gives about 0.82. Wider screens keep
                // the original scale.
                if (screenRatio < designViewRatio)
                {
                    float scaleRate = screenRatio / designViewRatio;
                    info.transform.localScale = info.beginScale * scaleRate;
                }
                else
                {
                    info.transform.localScale = info.beginScale;
                }
            }
        }

      
    }

    class ScaleData
    {
        public Transform transform;
        public Vector3 beginScale = Vector3.one;
    }
}
