/*
 * Keeps the score and selection state of a make-24 arithmetic game. Number and Operation pieces
 * report clicks to SelectedAction, which collects a first number, an operation and then a second
 * number. Once all three are chosen, Calculate evaluates them and broadcasts events that destroy
 * or rewrite pieces. A result outside 0 to 24 clears the selection and shows an error tip.
 * GameOver stores a new best score in PlayerPrefs and asks for the result panel.
 */
using UnityEngine;

public class FallDownGame : MonoBehaviour
{
    public static FallDownGame Instance;

    private int curScore;
    private int maxScore;

    /// <summary>
    /// Slot 0 holds the first chosen number and slot 1 the second. Slot 1 is filled only when slot
    /// 0 and an operation are both set.
    /// </summary>
    private FallDownGameAPI.NumberItem[] CurSelectedNumbers = new FallDownGameAPI.NumberItem[2];
    private FallDownGameAPI.OperationItem CurSelectedOperation;
    private bool isGameOver;

    public int CurScore
    {
        get { return curScore; }
    }

    public bool IsGameOver
    {
        get { return isGameOver; }
    }

    public int MaxScore
    {
        get { return maxScore; }
    }

    private void Awake()
    {
        Instance = this;
        // The best score lives under this PlayerPrefs key, defaults to 0 here and is written in
        // GameOver.
        maxScore = PlayerPrefs.GetInt("POINTGAME_MAX_SCORE_FALLDOWN", 0);
    }
    private void OnDestroy()
    {

    }

    /// <summary>
    /// 数字或符号 的选中事件
    /// </summary>
    /// <param name="isNumbers">是否是数字</param>
    /// <param name="id"></param>
    /// <param name="value">值</param>
    public void SelectedAction(bool isNumbers, int id, int value)
    {
        // The first number click selects and a second click on the same ball deselects. A click on
        // a different ball replaces the first choice, or becomes the second operand and triggers
        // Calculate when an operation is already chosen.
        if (isNumbers)
        {
            if (CurSelectedNumbers[0] == null)
            {
                CurSelectedNumbers[0] = new FallDownGameAPI.NumberItem(value, id);
                EventCenter.Broadcast(EventType.UpdateSelectSprite, id, true);
            }
            else if (CurSelectedNumbers[0].id == id)
            {
                EventCenter.Broadcast(EventType.UpdateSelectSprite, id, false);
                CurSelectedNumbers[0] = null;
            }
            else
            {
                if (CurSelectedOperation == null)
                {
                    EventCenter.Broadcast(EventType.UpdateSelectSprite, CurSelectedNumbers[0].id, false);
                    CurSelectedNumbers[0] = new FallDownGameAPI.NumberItem(value, id);
                    EventCenter.Broadcast(EventType.UpdateSelectSprite, id, true);
                }
                else
                {
                    // Slot 1 is never highlighted, so the error path only has to unhighlight slot
                    // 0 and the operation.
                    CurSelectedNumbers[1] = new FallDownGameAPI.NumberItem(value, id);
                    Debug.Log(CurSelectedNumbers[1].number);
                    Calculate();
                }
            }
        }
        else
        {
            // Operations follow the same select, deselect or swap rule. They never start a
            // calculation; that waits for a second number.
            if (CurSelectedOperation == null)
            {
                CurSelectedOperation = new FallDownGameAPI.OperationItem((OperationType)value, id);
                EventCenter.Broadcast(EventType.UpdateSelectSprite, id, true);
            }
            else if (CurSelectedOperation.id == id)
            {
                EventCenter.Broadcast(EventType.UpdateSelectSprite, CurSelectedOperation.id, false);
                CurSelectedOperation = null;
            }
            else
            {
                EventCenter.Broadcast(EventType.UpdateSelectSprite, CurSelectedOperation.id, false);
                CurSelectedOperation = new FallDownGameAPI.OperationItem((OperationType)value, id);

                EventCenter.Broadcast(EventType.UpdateSelectSprite, id, true);
            }
        }
    }

    /// <summary>
    /// 计算结果
    /// </summary>
    private void Calculate()
    {
        // Operands keep selection order, so the Red and Div cases use the first chosen number as
        // the left side.
        int num1 = CurSelectedNumbers[0].number;
        int num2 = CurSelectedNumbers[1].number;
        OperationType operationType = CurSelectedOperation.operationType;
        int result = 0;
        switch (operationType)
        {
            case OperationType.Add:
                result = num1 + num2;
                break;
            case OperationType.Red:
                result = num1 - num2;
                break;
            case OperationType.Mul:
                result = num1 * num2;
                break;
            case OperationType.Div:
                // Division by zero gives -1, which CheckResult rejects. Integer division
                // truncates: 7 / 2 gives 3.
                if (num2 == 0)
                {
                    result = -1;
                }
                else
                {
                    result = num1 / num2;
                }
                break;
        }
        Debug.Log(num1 + "   " + num2 + "   " + operationType + "   " + result);

        // Example: 3 Mul 8 gives 24, so all three pieces are destroyed and a point is scored. 3
        // Add 5 gives 8, so the first ball and the operation are destroyed and the second ball is
        // rewritten to show 8.
        if (CheckResult(result))
        {
            if (result == 24)
            {
                EventCenter.Broadcast(EventType.DestroyCandy, CurSelectedNumbers[0].id);
                EventCenter.Broadcast(EventType.DestroyCandy, CurSelectedNumbers[1].id);
                EventCenter.Broadcast(EventType.DestroyCandy, CurSelectedOperation.id);
                AddScore(false);
            }
            else
            {
                EventCenter.Broadcast(EventType.DestroyCandy, CurSelectedNumbers[0].id);
                EventCenter.Broadcast(EventType.DestroyCandy, CurSelectedOperation.id);
                // The second ball keeps its id and now carries the result, so it can be chosen
                // again for the next step.
                EventCenter.Broadcast(EventType.UpdateNumber, CurSelectedNumbers[1].id, result);
            }

            CurSelectedNumbers[0] = null;
            CurSelectedNumbers[1] = null;
            CurSelectedOperation = null;
        }
        else
        {
            // Nothing is destroyed here. The pieces stay on screen and only the highlights and
            // slots are reset.
            FallDownUI.Instance.ShowErrorTip();
            EventCenter.Broadcast(EventType.UpdateSelectSprite, CurSelectedNumbers[0].id, false);
            EventCenter.Broadcast(EventType.UpdateSelectSprite, CurSelectedOperation.id, false);
            CurSelectedNumbers[0] = null;
            CurSelectedNumbers[1] = null;
            CurSelectedOperation = null;
        }
    }

    /// <summary>
    /// 判断计算结果是否在0 - 24之间
    /// </summary>
    /// <param name="result"></param>        
    /// <returns></returns>       
    private bool CheckResult(int result)
    {
        // Both ends are inclusive, so 0 and 24 pass, while negative results fail.
        if (result >= 0 && result <= 24)
        {
            return true;
        }
        return false;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 加分
    /// </summary>    
    public void AddScore(bool isUseBomb)
    {
        // isUseBomb is passed on so that FallDownUI fills the bomb meter only for points not made
        // by a bomb.
        curScore++;
        EventCenter.Broadcast(EventType.UpdateScore,isUseBomb);
    }


    public void GameOver()
    {
        // Setting the flag ends the spawner loop on its next pass and makes WhiteLine ignore later
        // contacts.
        isGameOver = true;
        if (curScore > maxScore)
        {
            PlayerPrefs.SetInt("POINTGAME_MAX_SCORE_FALLDOWN", curScore);
            PlayerPrefs.Save();

            maxScore = curScore;
        }

        EventCenter.Broadcast(EventType.ShowResultPanel);
    }
}
