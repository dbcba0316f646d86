/*
 * Moves one boat each frame and destroys it once its z position drops below zero. Each frame the
 * boat moves toward negative z at a normal or boosted rate, and it also sinks downward once it has
 * been tapped. A tap only counts when it lands above the color-button strip and the boat has no
 * children, so a power-up attached by SpawnPowerUp blocks sinking until that child is gone. Each
 * counted tap sets shouldSink once and reports it to the challenge manager.
 */
using UnityEngine;

/// <summary>
/// Moves its attached boat GameObject forward and lets it sink when it is tapped
/// </summary>
public class BoatBehaviour : MonoBehaviour
{
    private const float NORMAL_MOVE_SPEED = 5f;
    private const float ACCELERATED_MOVE_SPEED = 35;
    private const float POWER_UP_FLOAT_ABOVE_BOAT = 2f;

    public bool shouldSink = false;
    private ChallengeManager challengeManager;

    void Update()
    {
        // Boats travel toward negative z, so a z below zero means the boat has gone past; the else
        // branch keeps a destroyed boat from being moved in the same frame.
        if (gameObject.transform.position.z < 0)
        {
            Object.Destroy(gameObject);
        }
        else if (GameManager.BOATS_SHOULD_MOVE)
        {
            // Translate works in the boat's local space by default; y is non-zero only while the
            // boat is sinking.
            gameObject.transform.Translate(0, GetDownwardsSpeed(), GetForwardSpeed());
        }
    }

    public void SetChallengeManager(ChallengeManager challengeManager)
    {
        this.challengeManager = challengeManager;
    }

    private float GetForwardSpeed()
    {
        if (GameManager.BOATS_SHOULD_ACCELERATE)
        {
            // Speeds are units per second scaled by deltaTime; for example, 35 * 0.02 s moves 0.7
            // units in that frame.
            return -ACCELERATED_MOVE_SPEED * Time.deltaTime;
        }
        return -NORMAL_MOVE_SPEED * Time.deltaTime;
    }

    private float GetDownwardsSpeed()
    {
        if (shouldSink)
        {
            return -1 * Time.deltaTime;
        }
        return 0;
    }

    public void SpawnPowerUp(PowerUp powerUp, PowerUpsManager powerUpsManager)
    {
        GameObject thisPowerUp = Instantiate(powerUp.prefab);
        thisPowerUp.transform.SetParent(gameObject.transform);
        thisPowerUp.transform.localPosition = new Vector3(0, POWER_UP_FLOAT_ABOVE_BOAT, 0);
        thisPowerUp.AddComponent<PowerUpBehaviour>();
        thisPowerUp.GetComponent<PowerUpBehaviour>().InitializePowerUp(powerUp.index, powerUpsManager);
        thisPowerUp.AddComponent<BoxCollider>();
        thisPowerUp.GetComponent<BoxCollider>().size = new Vector3(10f, 3f, 10f);
    }

    public void OnMouseDown()
    {
        // SetChallengeManager must have been called before a counted tap, because BoatSunken is
        // called on that reference.
        if (!shouldSink && Input.mousePosition.y > GameUIManager.COLOR_BUTTONS_HEIGHT && gameObject.transform.childCount == 0)
        {
            shouldSink = true;
            challengeManager.BoatSunken();
        }
    }
}
