/*
 * Asset container for the sprites and prefabs the pieces share, loaded from Resources.
 */
using UnityEngine;

public class ManagerVars : ScriptableObject
{
    public Sprite[] numbersSprite;
    public Sprite[] operationSprite;
    public Sprite[] BallSprite;
    public Sprite[] BlackRingBallSprite;
    public Sprite[] CandySprite;
    public Sprite[] BlackRingCandySprite;
    public GameObject[] CandyBreakenAnim;
    public GameObject NuclearBombPrefab;

    //单例模式
    public static ManagerVars Instance
    {
        get
        {
            // Each access calls Resources.Load on this path and keeps no result in a field.
            return Resources.Load<ManagerVars>("AssetsManagerVars/ManagerVarsContainer");
        }
    }

	
}
