using UnityEngine;

namespace Game
{
    /// <summary>
    /// A UI layer's canvas; UIUpperQ sorts above the nearest root one.
    /// </summary>
    public class UICanvas : MonoBehaviour
    {
        public int SortingOrder;
        public bool IsRoot;
    }
}
