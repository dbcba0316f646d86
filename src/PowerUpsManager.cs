/*
 * Runs three timed power-ups, each with an active flag, a remaining time and its own coroutine. A
 * pickup notifies ChallengeManager, then either starts that power-up's coroutine with its base
 * duration or, if it is already active, adds the base duration to the remaining time. Each
 * coroutine starts the effect on GameManager, shows a UI counter and counts down in real time
 * while shouldCountdown stays true; it ends the effect and clears its flag only if the game is
 * still in the Playing state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpsManager : MonoBehaviour {

    [SerializeField]
    private GameObject uiManagerObject;
    private GameUIManager gameUIManager;
    private GameManager gameManager;
    /// <summary>
    /// Checked on every tick; setting it false stops all running countdowns at their next tick.
    /// </summary>
    private bool shouldCountdown;

    public const int INDEX_POWER_UP_DOUBLE_COINS = 0;
    public const int INDEX_POWER_UP_FREEZE_CUBES = 1;
    public const int INDEX_POWER_UP_COLOR_BLIND = 2;

    /// <summary>
    /// Seconds, indexed by the INDEX_ constants: double coins 20, freeze cubes 8, color blind 5.
    /// </summary>
    public static readonly float[] POWER_UP_DURATIONS = { 20, 8, 5 };
    public static readonly int POWER_UP_AMOUNT = 3;

    private List<float> powerUpTimers;
    public float doubleCoinsTime, freezeCubesTime, colorBlindTime;
    public bool doubleCoinsActive, freezeCubesActive, colorBlindActive;

    /// <summary>
    /// Both references are set here and used by every coroutine and by ResetTimers, so pickups and
    /// resets have to come after Start.
    /// </summary>
    void Start() {
        gameUIManager = uiManagerObject.GetComponent<GameUIManager>();
        gameManager = GetComponent<GameManager>();
    }

    public void SetShouldCountdownState(bool state) {
        shouldCountdown = state;
    }

    /// <summary>
    /// Clearing the flags lets the next pickup start a fresh coroutine instead of only adding time.
    /// </summary>
    public void ResetTimers() {
        doubleCoinsTime = 0;
        freezeCubesTime = 0;
        colorBlindTime = 0;

        doubleCoinsActive = false;
        freezeCubesActive = false;
        colorBlindActive = false;
        
        for (int i = 0; i < POWER_UP_AMOUNT; i++) {
            gameUIManager.SetStatePowerUpCounter(i, false);
        }
    }

    /*
     * PowerUp 0 = DOUBLE COINS
     * PowerUp 1 = FREEZE CUBES
     * PowerUp 2 = COLOR BLIND
    */
    public void PickedUpPowerUp(int index) {
        GetComponent<ChallengeManager>().PickedUpPowerUp(index);
        // Indexes outside 0 to 2 match no case and have no effect here, though ChallengeManager
        // has already been told.
        switch (index) {
            case INDEX_POWER_UP_DOUBLE_COINS: DoubleCoinsPickedUp(); break;
            case INDEX_POWER_UP_FREEZE_CUBES: FreezeCubesPickedUp(); break;
            case INDEX_POWER_UP_COLOR_BLIND: ColorBlindPickedUp(); break;
        }
    }

    public void DoubleCoinsPickedUp() {
        //When the state is idle start a powerup coroutine, else keep timer going up more
        if (!doubleCoinsActive) {
            doubleCoinsTime = POWER_UP_DURATIONS[INDEX_POWER_UP_DOUBLE_COINS];
            StartCoroutine(StartDoubleCoins());
        } else {
            // Extends the running countdown: picking up double coins with 12 seconds left makes it
            // 32.
            doubleCoinsTime += POWER_UP_DURATIONS[INDEX_POWER_UP_DOUBLE_COINS];
        }
    }

    IEnumerator StartDoubleCoins() {
        gameManager.StartDoubleCoinsPowerUp();
        doubleCoinsActive = true;
        gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_DOUBLE_COINS, true);
        gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_DOUBLE_COINS, doubleCoinsTime);

        // Realtime waits ignore Time.timeScale, so countdowns advance at wall-clock speed even
        // when game time is scaled.
        yield return new WaitForSecondsRealtime(0.5f);

        // Ticks one second per second and stops when time runs out or shouldCountdown turns false,
        // whichever comes first.
        while (doubleCoinsTime > 0 && shouldCountdown) {
            doubleCoinsTime -= 1f;
            gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_DOUBLE_COINS, doubleCoinsTime);

            yield return new WaitForSecondsRealtime(1f);
        }
        
        /**
         * Take into account the game over play because this coroutine is extended in game over 
        */
        if (gameManager.GetGameState() == GameState.Playing) {
            // Outside Playing the flag stays true and the effect is not ended, so a later pickup
            // only adds time to a coroutine that has already finished, until ResetTimers clears
            // the flag.
            gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_DOUBLE_COINS, false);
            gameManager.EndDoubleCoinsPowerUp();
            doubleCoinsActive = false;
        }
    }

    private void FreezeCubesPickedUp() {
        //When the state is idle start a powerup coroutine, else keep timer going up more
        if (!freezeCubesActive) {
            freezeCubesTime = POWER_UP_DURATIONS[INDEX_POWER_UP_FREEZE_CUBES];
            StartCoroutine(StartFreezeCubes());
        } else {
            freezeCubesTime += POWER_UP_DURATIONS[INDEX_POWER_UP_FREEZE_CUBES];
        }
    }

    IEnumerator StartFreezeCubes() {
        gameManager.StartFreezeCubesPowerUp();
        freezeCubesActive = true;
        gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_FREEZE_CUBES, true);
        gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_FREEZE_CUBES, freezeCubesTime);

        yield return new WaitForSecondsRealtime(0.5f);

        while (freezeCubesTime > 0 && shouldCountdown) {
            freezeCubesTime -= 1f;
            gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_FREEZE_CUBES, freezeCubesTime);

            yield return new WaitForSecondsRealtime(1f);
        }

        /**
         * Take into account the game over play because this coroutine is extended in game over 
        */
        if (gameManager.GetGameState() == GameState.Playing) {
            gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_FREEZE_CUBES, false);
            gameManager.EndFreezeCubesPowerUp();
            freezeCubesActive = false;
        }
    }

    private void ColorBlindPickedUp() {
        //When the state is idle start a powerup coroutine, else keep timer going up more
        if (!colorBlindActive) {
            colorBlindTime = POWER_UP_DURATIONS[INDEX_POWER_UP_COLOR_BLIND];
            StartCoroutine(StartColorBlind());
        } else {
            colorBlindTime += POWER_UP_DURATIONS[INDEX_POWER_UP_COLOR_BLIND];
        }
    }

    IEnumerator StartColorBlind() {
        gameManager.StartColorBlindPowerUp();
        colorBlindActive = true;
        gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_COLOR_BLIND, true);
        gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_COLOR_BLIND, colorBlindTime);

        yield return new WaitForSecondsRealtime(0.5f);

        while (colorBlindTime > 0 && shouldCountdown) {
            // Color blind ticks every 0.1 seconds, so its counter updates ten times a second and
            // its 5 seconds take about 50 ticks.
            colorBlindTime -= 0.1f;
            gameUIManager.UpdatePowerUpCounter(INDEX_POWER_UP_COLOR_BLIND, colorBlindTime);

            yield return new WaitForSecondsRealtime(0.1f);
        }

        /**
         * Take into account the game over play because this coroutine is extended in game over 
        */
        if (gameManager.GetGameState() == GameState.Playing) {
            gameUIManager.SetStatePowerUpCounter(INDEX_POWER_UP_COLOR_BLIND, false);
            gameManager.EndColorBlindPowerUp();
            colorBlindActive = false;
        }
    }
}
