using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 第一个画布处理
/// 目前主要处理一些按钮点击事件
/// </summary>
public class FirstCanvas : MonoBehaviour
{

	public Button btn_FallDownGame;

	private void Awake()
	{
		btn_FallDownGame.onClick.AddListener(OnFallDownGameClick);
	}

	void OnFallDownGameClick()
	{
		// The "Game" scene must be included in the build for this load to succeed.
		SceneManager.LoadScene("Game");
	}
	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
