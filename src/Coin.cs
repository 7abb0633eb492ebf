/*
 * Spins a coin by swinging its x scale with a cosine. The first time a collider carrying a Vehicle
 * enters its trigger, it tells the Level once and hides itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    private Level level;
    private float spinPhase;
    private float spinSpeed = 3f;
    private bool collected;

    public void Initialize(Level level, Vector2 position, float spinPhase)
    {
        this.level = level;
        this.spinPhase = spinPhase;
        transform.position = new Vector3(position.x, position.y, transform.position.z);
    }

    private void Update()
    {
        // The x scale runs from -1 to 1, and spinPhase offsets each coin so the coins don't turn
        // in step.
        transform.localScale = new Vector3(Mathf.Cos((Time.time + spinPhase) * spinSpeed), 1, 1);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (collected || other.GetComponent<Vehicle>() == null)
        {
            return;
        }

        collected = true;
        // Initialize must have run before this point, or level is null here.
        level.AddCollectedCoin();
        gameObject.SetActive(false);
    }
}
