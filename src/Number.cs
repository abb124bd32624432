/*
 * A number ball with a random value from 1 to 10 and a random ball sprite, shown as one or two
 * digit sprites. It listens on EventCenter for highlight, destroy and value-update broadcasts,
 * each filtered by its own id, so every ball hears every broadcast but only the matching one
 * reacts. Clicks go to FallDownGame through SetSelected.
 */
using UnityEngine;

public class Number : MonoBehaviour
{
    private int number;
    private int id;
    private int ballSpriteIndex;

    private GameObject singleNumber;
    private GameObject doubleNumber1;
    private GameObject doubleNumber2;

    private bool isSelected;
    private void Awake()
    {
        singleNumber = transform.Find("Number1").gameObject;
        doubleNumber1 = transform.Find("Number2").gameObject;
        doubleNumber2 = transform.Find("Number3").gameObject;

        // OnDestroy removes all three listeners, so a destroyed ball stops receiving broadcasts.
        EventCenter.AddListener<int, bool>(EventType.UpdateSelectSprite, UpdateSelectSprite);
        EventCenter.AddListener<int>(EventType.DestroyCandy, SetDestory);
        EventCenter.AddListener<int, int>(EventType.UpdateNumber, SetNumberShow);
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener<int, bool>(EventType.UpdateSelectSprite, UpdateSelectSprite);
        EventCenter.RemoveListener<int>(EventType.DestroyCandy, SetDestory);
        EventCenter.RemoveListener<int, int>(EventType.UpdateNumber, SetNumberShow);
    }
    public void InitData(int id)
    {
        // The integer Random.Range excludes its upper bound, so values run from 1 to 10.
        number = Random.Range(1, 11);
        this.id = id;

        // One index serves both BallSprite and BlackRingBallSprite, so the plain and ringed
        // sprites stay paired.
        ballSpriteIndex = Random.Range(0, ManagerVars.Instance.BallSprite.Length);
        GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.BallSprite[ballSpriteIndex];

        // Passing its own id lets the id check in SetNumberShow pass.
        SetNumberShow(this.id, number);
    }

    private void SetNumberShow(int id, int number)
    {
        if (this.id != id) return;
        // The stored value is what later clicks report after a calculation rewrites the ball.
        this.number = number;
        if (number < 10)
        {
            singleNumber.SetActive(true);
            doubleNumber1.SetActive(false);
            doubleNumber2.SetActive(false);
            singleNumber.GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.numbersSprite[number];
        }
        else
        {
            singleNumber.SetActive(false);
            doubleNumber1.SetActive(true);
            doubleNumber2.SetActive(true);
            // Example: 24 gives lastNumber 4 and num1 (24 - 4) / 10 = 2. Values 0 to 9 take the
            // single-digit branch, and each digit indexes numbersSprite directly.
            int lastNumber = number % 10;
            int num1 = (number - lastNumber) / 10;

            doubleNumber1.GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.numbersSprite[num1];
            doubleNumber2.GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.numbersSprite[lastNumber];
        }
    }
    public void SetSelected()
    {
        FallDownGame.Instance.SelectedAction(true, id, this.number);
    }

    private void UpdateSelectSprite(int id, bool isSelected)
    {
        if (this.id != id)
            return;
        if (isSelected)
        {
            GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.BlackRingBallSprite[ballSpriteIndex];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.BallSprite[ballSpriteIndex];
        }
    }

    private void SetDestory(int id)
    {
        if (this.id == id)
        {
            AudioMgr.Instance.PlayOnShot(AudioType.Breake);
            GameObject obj = Instantiate(ManagerVars.Instance.CandyBreakenAnim[Random.Range(0, ManagerVars.Instance.CandyBreakenAnim.Length)]);
            obj.transform.position = transform.position;
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A bomb hit scores with isUseBomb true, so the bomb meter does not advance.
        if (collision.tag == "NuclearBomb")
        {
            FallDownGame.Instance.AddScore(true);
            SetDestory(id);
        }
    }
}
