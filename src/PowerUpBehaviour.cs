using UnityEngine;

/// <summary>
/// Adds a spinning behaviour to its attached GameObject, which is a powerUp gameObject
/// </summary>
public class PowerUpBehaviour : MonoBehaviour
{
    private static readonly float Y_AXIS_ROTATION_SPEED = 1f;
    public const float SHOW_INSTRUCTIONS_POS_Z = 59f;
    public const int NO_POWER_UP_DECLARED = -1;

    private PowerUpsManager powerUpsManager;

    /// <summary>
    /// The index of the powerUp this GameObject represents in the array of all powerups,
    /// as well as the index in the array that holds all Image objects for the powerUps.
    /// </summary>
    private int powerUpIndex = NO_POWER_UP_DECLARED;

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.Rotate(0, Y_AXIS_ROTATION_SPEED, 0);
    }

    /// <summary>
    /// Sets the powerUpIndex and PowerUpsManager needed for this GameObject to function properly
    /// </summary>
    /// <param name="powerUpIndex"></param>
    /// <param name="powerUpsManager"></param>
    public void InitializePowerUp(int powerUpIndex, PowerUpsManager powerUpsManager)
    {
        this.powerUpIndex = powerUpIndex;
        this.powerUpsManager = powerUpsManager;
    }

    public void OnPowerUpPickedUp()
    {
        powerUpsManager.PickedUpPowerUp(powerUpIndex);
        Object.Destroy(gameObject);
    }

    public void OnMouseDown()
    {
        if (Input.mousePosition.y > GameUIManager.COLOR_BUTTONS_HEIGHT && powerUpsManager.GetComponent<GameManager>().GetGameState() == GameState.Playing)
        {
            OnPowerUpPickedUp();
        }
    }
}
