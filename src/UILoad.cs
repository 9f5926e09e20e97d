/*
 * Loads the Play scene asynchronously with activation held back, cycles a dotted loading label,
 * and eases a fill bar toward the load progress. The scene activates once the bar is full. Start
 * also initializes the extra SDK outside the editor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using PlatformSdkMgrName;
using ObreFen;
public class UILoad : UIBase
{
    #region 组件引用
    public Text load;
    public Image progressImg;
    #endregion

    #region 变量
    AsyncOperation async;
    private float curProgressValue;
    private int index = 0;

    GameModel _gameModel;

    bool _isGetSDK = false;

    #endregion

    #region 逻辑方法
    void Start()
    {
        Debug.Log("我进来啦");

        if (!_isGetSDK)
        {
            _isGetSDK = true;
            if (Singleton<EntityMgr>.Instance.getPlayer()._ePlatfrom != EPlatfrom.Editor)
            {
                SDKMgr.Instance.InitOtherSDK();
            }
        }
    }

    private void OnEnable()
    {
        curProgressValue = 0;
        progressImg.fillAmount = 0;
        // StartCoroutine runs up to the first yield immediately, so async is assigned before
        // FixedUpdate reads it.
        StartCoroutine(loadScene());
    }

    void InitCamera()
    {
        GameObject uiCamera = GlobalConsts.GetMainCameraGameObject();
        gameObject.GetComponent<Canvas>().worldCamera = uiCamera.GetComponent<Camera>();
        gameObject.GetComponent<Canvas>().planeDistance = 10;
    }

    IEnumerator loadScene()
    {
        async = SceneManager.LoadSceneAsync("Play");
        async.allowSceneActivation = false;
        yield return async;
    }

    private void FixedUpdate()
    {
        // A 160-step cycle that changes the label at 0, 40, 80 and 120; at the default 0.02 s
        // fixed step, each dot stage lasts 0.8 s.
        index = (index + 1) % 160;
        if (index == 0)
            load.text = "载入中";
        else if (index == 40)
            load.text = "载入中.";
        else if (index == 80)
            load.text = "载入中..";
        else if (index == 120)
            load.text = "载入中...";


        float progressValue = 0;
        progressValue = async.progress;

        // While activation is held, progress stops at 0.9, so that value counts as full.
        if (async.progress >= 0.9f)
        {
            progressValue = 1.0f;
        }

        if (progressValue != progressImg.fillAmount)
        {
            // Moves the bar by a Time.deltaTime fraction of the remaining gap, e.g. 0.5 toward 1
            // at 0.02 gives 0.51; it snaps once within 0.01 so the bar can reach exactly 1.
            progressImg.fillAmount = Mathf.Lerp(progressImg.fillAmount, progressValue, Time.deltaTime * 1f);
            if (Mathf.Abs(progressImg.fillAmount - progressValue) < 0.01f)
            {
                progressImg.fillAmount = progressValue;
            }
        }

        // Only a bar at 1 passes this test, so activation waits for the snap above.
        if ((int)(progressImg.fillAmount * 100) == 100)
        {
            async.allowSceneActivation = true;
        }
    }
        

    #endregion
    public override EnumUIType GetUIType()
    {
        return EnumUIType.UILoad;
    }
}
