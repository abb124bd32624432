/*
 * Shows the result panel when ShowResultPanel is broadcast, filling in the current and best scores
 * from FallDownGame.Instance. Its two buttons reload the Game scene or return to the Main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameOverPanel : MonoBehaviour
{
    public GameObject panel;
    public Text txt_CurScore;
    public Text txt_MaxScore;
    public Button btn_PlayAgain;
    public Button btn_ReturnMain;

    private void Awake()
    {
        EventCenter.AddListener(EventType.ShowResultPanel,ShowPanel);
        btn_PlayAgain.onClick.AddListener(OnPlayAgainClick);
        btn_ReturnMain.onClick.AddListener(OnReturnMainClick);
    }



    private void OnReturnMainClick()
    {
        SceneManager.LoadScene("Main");
    }

    private void OnPlayAgainClick()
    {
        SceneManager.LoadScene("Game");
    }

    private void OnDestroy()
    {
        // Unregistering here stops the static EventCenter from calling ShowPanel on this destroyed
        // object after a scene load.
        EventCenter.RemoveListener(EventType.ShowResultPanel,ShowPanel);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowPanel()
    {
        // Scores are read when the event fires, so they show FallDownGame's values at that moment.
        txt_CurScore.text =  FallDownGame.Instance.CurScore.ToString();
        txt_MaxScore.text = FallDownGame.Instance.MaxScore.ToString();
        panel.SetActive(true);
    }

}
