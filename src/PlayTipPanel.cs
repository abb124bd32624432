/*
 * Pages through four tip objects while the game is paused. A ShowPlayTipPanel broadcast opens page
 * 0 and sets timeScale to 0. Each Next click advances one page, and a click past the last page
 * closes the panel and resumes time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayTipPanel : MonoBehaviour
{
    public GameObject panel;
    public GameObject[] tips;

    public Button btn_Next;
    public Text buttonText;

    private int index = 0;

    private void Awake()
    {
        EventCenter.AddListener(EventType.ShowPlayTipPanel,ShowPlayTipPanel);
        
        btn_Next.onClick.AddListener(OnNextClick);

    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.ShowPlayTipPanel,ShowPlayTipPanel);
    }

    private void ShowPlayTipPanel()
    {
        panel.SetActive(true);

        index = 0;
        ShowTip();
        buttonText.text = "下一步";
        Time.timeScale = 0;
    }

    private void OnNextClick()
    {
        index++;

        // index runs 0 to 3; a click on page 3 makes it 4, which closes the panel instead of
        // reading tips[4].
        if (index == 4)
        {
            panel.SetActive(false);
            Time.timeScale = 1;
            return;
        }
        
        ShowTip();

        // Only the last page gets the close label; reopening resets it.
        if (index == 3)
        {
            buttonText.text = "关闭";
        }
            
    }
    
    

    private void ShowTip()
    {
        // Requires tips to hold at least four entries, or this throws IndexOutOfRangeException.
        for (int i = 0; i < 4; i++)
        {
            tips[i].SetActive(false);
        }
        
        tips[index].SetActive(true);
    }
}
