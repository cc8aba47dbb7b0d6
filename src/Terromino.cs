/*
 * A MonoBehaviour with three public fields (cdTime, allowRotation, limitRotation) and no methods.
 */
using UnityEngine;

public class Terromino : MonoBehaviour
{
    public float cdTime;
    public bool allowRotation;
    public bool limitRotation;
}
