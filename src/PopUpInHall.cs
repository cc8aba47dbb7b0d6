/*
 * Shows a single shared confirmation popup on the scene's "Canvas". The first call loads the popup
 * prefab, instantiates it and attaches this component, then fills it in through ShowUi. Later
 * calls reuse the cached instance. Close only hides it, while the popup's close button destroys it
 * and clears the static, so the next show loads it again.
 */
using Game;
using System;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;
using Core;

public class PopUpInHall : MonoBehaviour
{
    private Text Content;
    private Button BtnClose;
    private GameObject SingleParent;
    private GameObject block_multiple;
    private Button BtnSingle;
    private Button BtnLeft;
    private Button BtnRight;

    private Text BtnLeftText;
    private Text BtnRightText;
    private Text SingleText;

    public static PopUpInHall popUpInHall;
    private static Transform mCanvasRoot;

    private const string prefabPath = "mainhall/maincenter/common/CommonPopPannel.prefab"; //大厅场景UI资源路径

    public static void ShowPopupInHall(string con, Action confirmCb, Action CancelCb, string confirmText, string CancelText, bool needClose = false)//仅在本类提供静态方法
    {
        if(popUpInHall == null)
        {
            // The canvas is found once, when the instance is created.
            mCanvasRoot = GameObject.Find("Canvas").transform;
            
            GameObject prefab = null;
            try
            {
                // The asset name passed with the path is the text after the last '/', here
                // "CommonPopPannel.prefab".
                prefab = ResourceManager.Instance().LoadPrefab_Sync(prefabPath, prefabPath.Substring(prefabPath.LastIndexOf('/') + 1));
            }
            catch (System.Exception)
            {
                Log.LogDebug.Print("launch.ab文件不存在，用原始资源");
                // If bundle loading throws, the prefab comes from Resources. The path drops its
                // extension, giving "mainhall/maincenter/common/CommonPopPannel".
                prefab = Resources.Load<GameObject>(prefabPath.Substring(0, prefabPath.LastIndexOf('.')));
            }
            var go = Instantiate(prefab);
            go.name = prefab.name;
            var tsf = go.transform;
            tsf.SetParent(mCanvasRoot);
            tsf.localScale = Vector3.one;
            tsf.localRotation = Quaternion.identity;
            tsf.localPosition = Vector3.zero;

            // Awake runs when the component becomes live on an active object, so the cached
            // references exist before ShowUi below.
            popUpInHall = go.GetOrAddComponent<PopUpInHall>();
            popUpInHall.ShowUi(con, confirmCb, CancelCb, confirmText, CancelText, needClose);
        }
        else
        {
            // The popup is reactivated here because Close may have hidden it.
            popUpInHall.gameObject.SetActive(true);
            popUpInHall.ShowUi(con, confirmCb, CancelCb, confirmText, CancelText, needClose);
        }
    }

    public static void Close()
    {
        if (popUpInHall!=null)
        {
            popUpInHall.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        // GameObject.Find searches the whole scene and returns only active objects. These paths
        // must be unique and active when Awake runs.
        SingleParent = GameObject.Find("frame/block_single");
        block_multiple = GameObject.Find("frame/block_multiple");



        BtnClose = GameObject.Find("btn_close").GetComponent<Button>();
        BtnLeft = GameObject.Find("frame/block_multiple/btn_left").GetComponent<Button>();
        BtnRight = GameObject.Find("frame/block_multiple/btn_right").GetComponent<Button>();
        BtnSingle = GameObject.Find("frame/block_single/btn_center").GetOrAddComponent<Button>();
        Content = GameObject.Find("frame/img_content/txt_content").GetComponent<Text>();

        BtnLeftText = BtnLeft.transform.Find("txt_left").GetComponent<Text>();
        BtnRightText = BtnRight.transform.Find("txt_right").GetComponent<Text>();
        SingleText = BtnSingle.transform.Find("txt_center").GetComponent<Text>();

        BtnClose.onClick.AddListener(()=> {
            // The close button destroys the popup instead of hiding it. Nulling the static makes
            // the next ShowPopupInHall build a fresh instance.
            Destroy(popUpInHall.gameObject);
            popUpInHall = null;
        });
    }

    public void ShowUi(string con, Action confirmCb, Action CancelCb, string confirmText, string CancelText, bool needClose)
    {
        // Two callbacks select the two-button layout, with confirm on the left.
        if (confirmCb != null && CancelCb != null)
        {
            SingleParent.SetActive(false);
            block_multiple.SetActive(true);

            // Clearing listeners first stops callbacks from earlier calls from accumulating on the
            // reused buttons.
            BtnLeft.onClick.RemoveAllListeners();
            BtnLeft.onClick.AddListener(() =>
            {
                confirmCb();
            });
            BtnRight.onClick.RemoveAllListeners();
            BtnRight.onClick.AddListener(() =>
            {
                CancelCb();
            });
            BtnLeftText.text = confirmText;
            BtnRightText.text = CancelText;
        }
        else if (confirmCb != null && CancelCb == null)
        {
            SingleParent.SetActive(true);
            block_multiple.SetActive(false);

            BtnSingle.onClick.RemoveAllListeners();
            BtnSingle.onClick.AddListener(() =>
            {
                confirmCb();
            });
            SingleText.text = confirmText;
        }

        if (!needClose)
        {
            BtnClose.gameObject.SetActive(false);
        }
        else
        {
            BtnClose.gameObject.SetActive(true);
        }
        Content.text = con;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
