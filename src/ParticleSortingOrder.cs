/*
 * Sets the sorting order and layer of every Renderer on this object and its children once, in
 * Awake. Later field changes are not applied.
 */
using UnityEngine;

public class ParticleSortingOrder : MonoBehaviour
{
    public int order;
    public string layername;
    Renderer[] psArray;
    void Awake()
    {
        psArray = GetComponentsInChildren<Renderer>();
        foreach (Renderer ps in psArray)
        {
            ps.sortingOrder = order;
            ps.sortingLayerName = layername;
        }
    }
}
