/*
 * Destroys its GameObject after a delay, run as a coroutine on the same component. Start arms the
 * timer only when isActiveStartDestory is set; otherwise another script calls SetDelayTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DelayDestoryObject : MonoBehaviour
{
    public float delayDestoryTime = 0;

    public bool isActiveStartDestory = false;

    // Use this for initialization
    void Start()
    {
        if (isActiveStartDestory)
        {
            SetDelayTime(delayDestoryTime);
        }
    }

    private void OnEnable()
    {
       
    }

    public void SetDelayTime(float time, bool isImmediate = false)
    {
        // Stopping all coroutines first means a new call replaces any pending timer rather than
        // adding a second one. For example, calling with 3 and then with 1 destroys the object
        // after 1 second.
        StopAllCoroutines();
        // Negative times are raised to 0.
        if (time < 0) time = 0;
        StartCoroutine(SetDurationIE(time, isImmediate));
    }

    public IEnumerator SetDurationIE(float duration, bool isImmediate)
    {
        yield return new WaitForSeconds(duration);
        if (isImmediate)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Destroy()
    {
        StopAllCoroutines();
    }
}
