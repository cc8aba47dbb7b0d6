/*
 * Lets the mouse drag this collider-bearing object in the plane it sits in, as seen from a chosen
 * camera. OnMouseDown records the object's depth and the grab offset, and OnMouseDrag reuses both.
 * The drag either moves the object, optionally clamped between marker transforms, or only reports
 * the would-be position to a Lua callback.
 */
using LuaInterface;
using UnityEngine;

public class OnMouseDragCs : MonoBehaviour
{

    private Vector3 offset = Vector3.zero;
    private float z = 0;
    public Camera camera;
    //如果是ui相机需要设置
    public bool isUICamera = true;
    public Transform rectUp;
    public Transform rectDown;
    public Transform rectRight;
    public Transform rectLeft;
    //右和左
    public bool isRightAndLeft = false;
    //上和下
    public bool isUpAndDown = false;
    //上下左右
    public bool isAroundRect = false;
    //限制位置之内 会阻止拖动距离 返回坐标和transform
    public bool isOnlyOutPosition = false;

    public LuaFunction lunFunction;
    public Vector3 startPos;

    // Use this for initialization
    void Start()
    {
        // The clamping modes pin the unclamped axis to this position, which is taken once at
        // Start.
        startPos = transform.position;
        if (isUICamera)
        {
            // With isUICamera set, the tagged UI camera replaces any camera assigned before Start.
            camera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        }
    }

    public void SetCamera(Camera camera)
    {
        this.camera = camera;
    }

    public void SetFunction(LuaFunction lunFunction)
    {
        this.lunFunction = lunFunction;
    }
    void OnMouseDown()
    {
        if (camera == null) camera = Camera.main;
        if (camera != null)
        {

            // z is the object's depth along the camera's forward axis, so ScreenToWorldPoint maps
            // the mouse onto the object's own plane.
            z = Vector3.Dot(transform.position - camera.transform.position, camera.transform.forward);
            Vector3 nowScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, z);
            // The offset keeps the point under the cursor fixed, so the object does not jump to
            // center on the mouse.
            offset = transform.position - camera.ScreenToWorldPoint(nowScreen);
        }
    }

    void OnMouseDrag()
    {

        if (camera == null) camera = Camera.main;
        if (camera != null)
        {
            Vector3 nowScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, z);
            //输出坐标
            if (isOnlyOutPosition)
            {
                if (lunFunction != null)
                {
                    // In this mode the transform is not moved. Lua receives this component, the
                    // proposed world position and the transform, and decides what to do.
                    lunFunction.Call(this, camera.ScreenToWorldPoint(nowScreen) + offset, transform);
                }
            }
            else
            {
                transform.position = camera.ScreenToWorldPoint(nowScreen) + offset;
                // This clamps x between the left and right markers. For example, with markers at
                // -2 and 2, a drag to x = 3 gives x = 2.
                if (isRightAndLeft && rectLeft != null && rectRight != null)
                {
                    // y goes back to startPos.y.
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x, rectLeft.transform.position.x, rectRight.transform.position.x), startPos.y, transform.position.z);
                }
                if (isUpAndDown && rectUp != null && rectDown != null)
                {
                    // This clamps y between the down and up markers and pins x to startPos.x. If
                    // both modes are on, this pin overrides the horizontal clamp.
                    transform.position = new Vector3(startPos.x, Mathf.Clamp(transform.position.y, rectDown.transform.position.y, rectUp.transform.position.y), transform.position.z);
                }
                if (isAroundRect)
                {
                    // isAroundRect clamps both axes inside the four markers without pinning either
                    // to the start position.
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x, rectLeft.transform.position.x, rectRight.transform.position.x),

                      Mathf.Clamp(transform.position.y, rectDown.transform.position.y, rectUp.transform.position.y), transform.position.z);
                }
            }
        }
    }
}
