/*
 * Any trigger contact kills the current player unless the game is already over.
 */
using UnityEngine;

public class Egg : MonoBehaviour
{
    public GameManager gm;
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (!gm.gameOver)
        {
            gm.currPlayer.Death();
        }
    }
}
