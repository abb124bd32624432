/*
 * Hides its own game object by deactivating it when SetHide is called.
 */
using UnityEngine;

public class CloseEvent : MonoBehaviour
{

    public void SetHide()
    {
        gameObject.SetActive(false);
    }
}
