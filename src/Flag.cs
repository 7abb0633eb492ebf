/*
 * Raises Reached once when a Vehicle enters the trigger while the game is Playing; Init clears
 * that latch so the flag can fire again on a later run.
 */
using System;
using UnityEngine;

public class Flag : MonoBehaviour
{
    public event Action Reached;

    private bool reached;

    public void Init()
    {
        reached = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (reached || GameManager.gameState != GameState.Playing || other.GetComponent<Vehicle>() == null)
        {
            return;
        }

        reached = true;

        if (Reached != null)
        {
            Reached();
        }
    }
}
