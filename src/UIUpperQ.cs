/*
 * Gives this object its own Canvas with overridden sorting, so it draws relative to the nearest
 * root UICanvas above it. The order is either a fixed selfOrder or the parent's SortingOrder plus
 * mOrderOffset. It is recomputed on Start, on every OnEnable and whenever SetAddOrder changes the
 * offset.
 */
using Core;
using Game;
using UnityEngine;

public class UIUpperQ : MonoBehaviour
{
    public Canvas canvas;
    public UICanvas mParentCanvas;

    [SerializeField]
    public int mOrderOffset = 0;

    //是否是自定义的Order
    public bool isUserselfOrder = false;

    //自定义的会强制使用当前orderorder，分开处理方便以后扩展自定义的Order
    public int selfOrder;

    public bool isContainActiveFasle = true;

    private void Awake()
    {
       
    }

    void Start()
    {
        UpdateSortingOrder();
    }

    private void OnEnable()
    {
        UpdateSortingOrder();
    }

    /// <summary>
    /// 设置合适的canvas 节点
    /// </summary>
    private void UpdateSortingOrder()
    {
        mParentCanvas = FindParentUICanvas();
        // Without a root UICanvas among the parents, the Canvas is left untouched.
        if (mParentCanvas == null || gameObject == null)
        {
            return;
        }

        canvas = transform.GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
        // Without overrideSorting, the nested Canvas would inherit the parent's order and the
        // value below would have no effect.
        canvas.overrideSorting = true;

        if (isUserselfOrder)
        {
            canvas.sortingOrder = selfOrder;
        }
        else
        {
            // For example, a parent at order 100 with an offset of 5 gives 105.
            canvas.sortingOrder = mParentCanvas.SortingOrder + mOrderOffset;
        }
    }

    //叠加layer
    public void SetAddOrder(int offsetOrder) {
        mOrderOffset = offsetOrder;
        UpdateSortingOrder();
    }

    public UICanvas FindParentUICanvas()
    {
        // isContainActiveFasle decides whether inactive parents are searched. The first root
        // found, starting nearest this object, wins.
        UICanvas[] canvases = transform.GetComponentsInParent<UICanvas>(isContainActiveFasle);

        foreach (UICanvas uiCanvas in canvases)
        {
            if (uiCanvas.IsRoot) return uiCanvas;
        }
        return null;
    }

    private void OnDestroy()
    {
        
    }
}
