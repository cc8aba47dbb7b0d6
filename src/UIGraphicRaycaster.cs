/*
 * Exposes GraphicRaycaster's protected blocking mask as a public property that other code can read
 * and set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGraphicRaycaster : GraphicRaycaster
{
    public int BlockingMask
    {
        get
        {
            return m_BlockingMask;
        }
        set
        {
            m_BlockingMask = value;
        }
    }
}
