/*
 * Spawns a falling piece under this object every 2.8 seconds until FallDownGame reports game over,
 * and plays the launch sound each time. It balances the board by counting tagged objects: while
 * numbers are at most twice the operations it spawns a number ball, otherwise an operation candy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Creator : MonoBehaviour
{
    public GameObject FallDownBallPrefab;
    public GameObject FallDownCandyPrefab;

    /// <summary>
    /// Id given to each spawned piece. It starts at 1 and grows by one per spawn, so every piece
    /// from this spawner has its own id.
    /// </summary>
    int index = 1;

    /// <summary>
    /// One cached wait is reused on every loop pass.
    /// </summary>
    WaitForSeconds wait = new WaitForSeconds(2.8f);

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(CreateCandy());
    }

    IEnumerator CreateCandy()
    {
        while (!FallDownGame.Instance.IsGameOver)
        {
            AudioMgr.Instance.PlayOnShot(AudioType.Launch);
            GameObject[] number = GameObject.FindGameObjectsWithTag("Number");
            GameObject[] operate = GameObject.FindGameObjectsWithTag("Operation");
            GameObject obj;
            // Example: 4 numbers and 2 operations gives 4 <= 4, so a number spawns; 5 numbers and
            // 2 operations spawns an operation.
            if (number.Length <= operate.Length * 2)
            {
                obj = Instantiate(FallDownBallPrefab, transform);
                obj.GetComponent<Number>().InitData(index);
            }
            else
            {
                obj = Instantiate(FallDownCandyPrefab, transform);
                obj.GetComponent<Operation>().InitData(index);
            }
            obj.transform.localPosition = Vector3.zero;

            index++;
            yield return wait;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
