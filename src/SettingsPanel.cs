/*
 * Opens a pause panel when ShowSettingPanel is broadcast, setting Time.timeScale to 0 and showing
 * the best score. Continue hides the panel, and replay or return load the Game or Main scene. Each
 * of these exits sets timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SettingsPanel : MonoBehaviour
{
    public GameObject panel;
    public Button btn_PlayAgain;
    public Button btn_ReturnMain;
    public Button btn_Continue;

    public Text txt_MaxScore;
    private void Awake()
    {
        EventCenter.AddListener(EventType.ShowSettingPanel,ShowSettingPanel);
        btn_PlayAgain.onClick.AddListener(OnPlayAgainClick);
        btn_ReturnMain.onClick.AddListener(OnReturnMainClick);
        btn_Continue.onClick.AddListener(OnContinueClick);
    }



    

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.ShowSettingPanel,ShowSettingPanel);
    }

    private void ShowSettingPanel()
    {
        panel.SetActive(true);
        // Time.timeScale is global and survives scene loads, which is why every exit path restores
        // it.
        Time.timeScale = 0;

        txt_MaxScore.text = FallDownGame.Instance.MaxScore.ToString();
    }
    
    private void OnReturnMainClick()
    {
        SceneManager.LoadScene("Main");

        // Setting it after LoadScene still takes effect, because the scene switch happens on a
        // later frame and timeScale is not tied to a scene.
        Time.timeScale = 1;
    }
    
    private void OnPlayAgainClick()
    {
        SceneManager.LoadScene("Game");

        Time.timeScale = 1;
    }
    private void OnContinueClick()
    {
        panel.SetActive(false);
        Time.timeScale = 1;
    }
}
