/*
 * An operation candy with one of four random operation types and a random candy sprite. It uses
 * the same id-filtered highlight and destroy listeners as Number, but no value-update listener.
 * Clicks send the operation to FallDownGame as an int.
 */
using UnityEngine;

public class Operation : MonoBehaviour
{
    private OperationType operation;
    private int id;
    private int candySpriteIndex;
    private GameObject operationObj;
    private bool isSelected;
    private Animator m_anim;

    private void Awake()
    {
        operationObj = transform.Find("Operation").gameObject;
        EventCenter.AddListener<int, bool>(EventType.UpdateSelectSprite, UpdateSelectSprite);
        EventCenter.AddListener<int>(EventType.DestroyCandy, SetDestory);
        m_anim = GetComponent<Animator>();
    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener<int, bool>(EventType.UpdateSelectSprite, UpdateSelectSprite);
        EventCenter.RemoveListener<int>(EventType.DestroyCandy, SetDestory);
    }
    public void InitData(int id)
    {
        // Random.Range(0, 4) gives 0 to 3. Each value is cast to an OperationType and also indexes
        // operationSprite.
        operation = (OperationType)Random.Range(0, 4);
        this.id = id;

        // The same index picks the ringed sprite in BlackRingCandySprite, so both looks stay
        // paired.
        candySpriteIndex = Random.Range(0, ManagerVars.Instance.CandySprite.Length);
        GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.CandySprite[candySpriteIndex];

        operationObj.GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.operationSprite[(int)operation];
    }

    public void SetSelected()
    {
        FallDownGame.Instance.SelectedAction(false, id, (int)operation);
    }
    private void UpdateSelectSprite(int id, bool isSelected)
    {
        if (this.id != id)
            return;
        if (isSelected)
        {
            GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.BlackRingCandySprite[candySpriteIndex];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = ManagerVars.Instance.CandySprite[candySpriteIndex];
        }
    }

    private void SetDestory(int id)
    {
        if (this.id == id)
        {
            // Plays the break sound and leaves a random break animation where the candy was.
            AudioMgr.Instance.PlayOnShot(AudioType.Breake);
            GameObject obj = Instantiate(ManagerVars.Instance.CandyBreakenAnim[Random.Range(0, ManagerVars.Instance.CandyBreakenAnim.Length)]);
            obj.transform.position = transform.position;
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // A bomb hit scores with isUseBomb true, so the bomb meter stays unchanged.
        if (collision.tag == "NuclearBomb")
        {
            FallDownGame.Instance.AddScore(true);
            SetDestory(id);
        }
    }
}
