/*
 * Shows a test panel whose start fills a scroll content with 12 copies of a template row and sizes
 * the content to fit them. On enable, a short delay later, it adds a ScaleIn component to ImageBg.
 * The close button adds ScaleOut, and ScaleOut's completion callback closes the UI.
 */
using UnityEngine;
using System.Collections;
using ObreFen;
using UnityEngine.UI;

public class UITest : UIBase
{
    //右上角关闭按钮
    public Button _closeBtn;
    private GameObject m_nShowTaskItem;
    private RectTransform m_PanelMoveRectTransform;

    void Start()
    {
        //加载数据
        OnLoadData();
        //数据初始化
        InitData();
        //UI初始化
        InitUI();
        ShowTaskItem();

        if (null != _closeBtn)
        {
            _closeBtn.onClick.AddListener(onCloseBtn);
        }
    }

    void OnEnable()
    {
        StartCoroutine(UIScale());
    }

    IEnumerator UIScale()
    {
        // Waits 0.02 s, then finds ImageBg by name through a scene-wide GameObject.Find, which
        // matches any active object named ImageBg.
        yield return new WaitForSeconds(0.02f);

        GameObject ImageBg = GameObject.Find("ImageBg");
        ImageBg.AddComponent(typeof(ScaleIn));
    }

    protected override void OnLoadData()
    {

    }

    void onCloseBtn()
    {
        ResetData();

        GameObject ImageBg = GameObject.Find("ImageBg");
        ScaleOut scaleout = ImageBg.AddComponent(typeof(ScaleOut)) as ScaleOut;
        // Closing is deferred until ScaleOut invokes ActionCall.
        scaleout.ActionCall = () =>
        {
            UIManager.Instance.CloseUI(EnumUIType.UITest);
        };
    }

    private void InitData()
    {
    }

    private void InitUI()
    {
        m_nShowTaskItem = this.gameObject.transform.Find("ImageBg/Left/Image/Mask/Con/TaskItem").gameObject;
        m_PanelMoveRectTransform = this.gameObject.transform.Find("ImageBg/Left/Image/Mask/Con").gameObject.GetComponent<RectTransform>();

    }

    private void ShowTaskItem()
    {
        int listNum = 12;

        for (int i = 0; i < listNum; i++)
        {
            GameObject nShowTaskItem = Instantiate(m_nShowTaskItem);
            nShowTaskItem.name = i.ToString();
            nShowTaskItem.transform.parent = m_nShowTaskItem.transform.parent;
            nShowTaskItem.transform.localEulerAngles = Vector3.zero;
            nShowTaskItem.transform.localScale = Vector3.one;

            nShowTaskItem.SetActive(true);
            // Rows go down 150 units apart, from y -10 for row 0 to -1660 for row 11.
            nShowTaskItem.transform.localPosition = new Vector3(0, -10 - i * 150, 0);
        }

        // The content height is 150 per row, 1800 for 12 rows, so the mask can scroll through
        // every row.
        m_PanelMoveRectTransform.sizeDelta = new Vector2(344, 150 * listNum);
    }

    private void ShowMapItemList()
    {
        ResetData();
    }

    private void ResetData()
    { 
    }

    void Update()
    {
    }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.UITest;
    }

    public void ClickMe()
    {
        Debug.Log("ClickMe");
    }

   
}
