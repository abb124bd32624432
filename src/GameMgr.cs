using UnityEngine;


/// <summary>
/// 游戏管理器
/// </summary>
public class GameMgr : MonoBehaviour
{
    /// <summary>
    /// Only records the last awakened instance. It holds no other state.
    /// </summary>
    public static GameMgr Instance;
    private void Awake()
    {
        Instance = this;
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
