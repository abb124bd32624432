/*
 * Removes its own game object when DestoryObj is called.
 */
using UnityEngine;

public class CandyExplore : MonoBehaviour
{
    public void DestoryObj()
    {
        Destroy(gameObject);
    }
}
