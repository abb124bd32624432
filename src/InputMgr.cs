/*
 * Handles left mouse presses each frame. With a bomb armed, a press drops the bomb prefab at the
 * clicked x position and disarms it. Otherwise it tests the point under the cursor and passes a
 * hit on a Number or Operation piece to its SetSelected, with a click sound.
 */
using UnityEngine;

public class InputMgr : MonoBehaviour
{
    public static InputMgr Instance;
    public bool isBombClick;
    private void Awake()
    {
        Instance = this;
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (isBombClick)
            {
                // Only x comes from the click; y and z keep the prefab's own spawn position.
                Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GameObject obj = Instantiate(ManagerVars.Instance.NuclearBombPrefab);
                obj.transform.position = new Vector3(point.x, obj.transform.position.y, obj.transform.position.z);
                isBombClick = false;
                FallDownUI.Instance.CloseBombTip();
            }
            else
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // A zero direction makes the raycast test only the point itself, so it hits a
                // collider containing the cursor.
                RaycastHit2D hit = Physics2D.Raycast(new Vector2(ray.origin.x,ray.origin.y), Vector2.zero, Mathf.Infinity);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "Number")
                    {
                        hit.collider.GetComponent<Number>().SetSelected();
                        AudioMgr.Instance.PlayOnShot(AudioType.Button);
                    }
                    else if (hit.collider.tag == "Operation")
                    {
                        hit.collider.GetComponent<Operation>().SetSelected();
                        AudioMgr.Instance.PlayOnShot(AudioType.Button);
                    }
                    Debug.Log(hit.collider.gameObject.name);
                }
            }
        }
    }
}
