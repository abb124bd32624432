/*
 * Ends the game when a Number or Operation piece stays in this trigger while almost at rest, at a
 * speed of at most 0.01.
 */
using UnityEngine;

public class WhiteLine : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Once the game is over, later contacts return here and do not call GameOver again.
        if (FallDownGame.Instance.IsGameOver) return;
        if (collision.tag == "Number" || collision.tag == "Operation")
        {
            if (collision.GetComponent<Rigidbody2D>().velocity.magnitude <= 0.01f)
            {
                FallDownGame.Instance.GameOver();
            }
        }
    }
}
