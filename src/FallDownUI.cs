/*
 * Shows the score and runs the bomb meter. Every point scored without a bomb adds one step, and at
 * five steps the bomb button is enabled and its glow and hint are shown. Using the bomb resets the
 * meter and arms InputMgr, so the next click drops a bomb.
 */
using UnityEngine;
using UnityEngine.UI;

public class FallDownUI : MonoBehaviour
{
    public static FallDownUI Instance;
    public Text txt_Score;

    public Image Img_BombFill;
    public Button btn_BombUse;

    public Button btn_Setting;
    public Button btn_PlayTip;

    public GameObject img_Light;
    public GameObject Txt_BombTip;
    public GameObject txt_CanUseBombTip;
    private int bombFill;

    public GameObject tip;
    private void Awake()
    {
        Instance = this;

        // OnDestroy removes this listener with the same handler.
        EventCenter.AddListener<bool>(EventType.UpdateScore, UpdateScore);

        // The button stays disabled until the meter fills.
        btn_BombUse.enabled = false;
        btn_BombUse.onClick.AddListener(OnBombUse);
        btn_Setting.onClick.AddListener(OnSettingClick);
        btn_PlayTip.onClick.AddListener(OnPlayTipClick);

        txt_Score.text = "0";
    }

    private void OnPlayTipClick()
    {
        EventCenter.Broadcast(EventType.ShowPlayTipPanel);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(EventType.UpdateScore, UpdateScore);
    }

    public void ShowErrorTip()
    {
        tip.SetActive(true);
    }

    private void UpdateScore(bool isUseBomb)
    {
        txt_Score.text = FallDownGame.Instance.CurScore.ToString();
        if (!isUseBomb)
            CheckBombUse();
    }

    private void CheckBombUse()
    {
        bombFill++;
        // Example: after 3 points the fill is 3/5 = 0.6. From the fifth point on, the fill stays
        // full and the button is enabled.
        if (bombFill >= 5)
        {
            Img_BombFill.fillAmount = 1;
            btn_BombUse.enabled = true;
            img_Light.SetActive(true);
            txt_CanUseBombTip.SetActive(true);
        }
        else
        {
            Img_BombFill.fillAmount = bombFill / 5f;
            img_Light.SetActive(false);
        }
    }



    private void OnBombUse()
    {
        btn_BombUse.enabled = false;
        bombFill = 0;
        Img_BombFill.fillAmount = 0f;
        img_Light.SetActive(false);
        Txt_BombTip.SetActive(true);
        // InputMgr spawns the bomb on the next mouse press and then calls CloseBombTip.
        InputMgr.Instance.isBombClick = true;
        txt_CanUseBombTip.SetActive(false);
    }

    public void CloseBombTip()
    {
        Txt_BombTip.SetActive(false);
    }

    private void OnSettingClick()
    {
        EventCenter.Broadcast(EventType.ShowSettingPanel);
    }
    // Update is called once per frame
    void Update()
    {
        // The X key adds a meter step without scoring.
        if (Input.GetKeyDown(KeyCode.X))
        {
            CheckBombUse();
        }
    }
}
