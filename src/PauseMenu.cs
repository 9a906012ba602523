/*
 * Runs the pause and game-over screens. In LateUpdate, Escape flips the paused property unless the
 * game has ended. The property's setter freezes or restores the time scale, switches the
 * first-person controller and frees or locks the cursor. GameOver fills the end panel from
 * Player.instance and leaves the game paused. Restart and MainMenu empty Gorgon.all and restore
 * the time scale before loading a scene.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using System.Collections.Generic;
using UnityEngine.UI;

//Code for Pause Menu and Game Over Screens.
public class PauseMenu : MonoBehaviour {

    public static PauseMenu instance;

    private GameObject pausePanel;
    private GameObject gameOverPanel, victoryText, lossText;

    /// <summary>
    /// Captured in Awake, so unpausing restores the scale in effect at startup rather than a fixed
    /// 1.
    /// </summary>
    private float defaultTime;
    private bool _paused;
    bool paused
    {
        get
        {
            return _paused;
        }

        set
        {
            _paused = value;
            // A time scale of 0 stops Time.deltaTime, so deltaTime-driven movement and timers halt
            // while paused.
            Time.timeScale = _paused? 0 : defaultTime;
            Player.instance.GetComponent<FirstPersonController>().enabled = !_paused;
            Cursor.lockState = _paused? CursorLockMode.None : CursorLockMode.Locked;
            Cursor.visible = _paused;
        }
    }

    Text coinVal, slainVal, timeVal;

    [SerializeField]
    string currentScene = "dark";

    bool gameOver;
    void Awake()
    {
        instance = this;
        defaultTime = Time.timeScale;

        // These lookups are by child name, so the panels must be children named Pause and Over,
        // holding Win, Lose, Time, Coins and Slain.
        pausePanel = transform.FindChild("Pause").gameObject;
        gameOverPanel = transform.FindChild("Over").gameObject;
        victoryText = gameOverPanel.transform.FindChild("Win").gameObject;
        lossText = gameOverPanel.transform.FindChild("Lose").gameObject;
        timeVal = gameOverPanel.transform.FindChild("Time").GetComponent<Text>();
        coinVal = gameOverPanel.transform.FindChild("Coins").GetComponent<Text>();
        slainVal = gameOverPanel.transform.FindChild("Slain").GetComponent<Text>();
    }

    void LateUpdate()//"escape"
    {
        // After GameOver sets gameOver, Escape is ignored, so the end screen can't be unpaused.
        if (Input.GetKeyDown(KeyCode.Escape) && !gameOver)
        {
            paused = !paused;
            pausePanel.SetActive(paused);
        }
    }

    public void Restart()
    {
        // The static list outlives the scene load, so it is emptied here to keep the old scene's
        // entries out of the new one.
        Gorgon.all = new List<Gorgon>();
        // Set directly because Time.timeScale persists across scene loads and could still be 0
        // after a pause or game over.
        Time.timeScale = defaultTime;
        UnityEngine.SceneManagement.SceneManager.LoadScene(currentScene);
    }

    public void Resume()
    {
        paused = false;
        pausePanel.SetActive(paused);
    }

    public void MainMenu()
    {
        Gorgon.all = new List<Gorgon>();
        Time.timeScale = defaultTime;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void GameOver(bool won)
    {
        victoryText.SetActive(won);
        lossText.SetActive(!won);

        var player = Player.instance;

        timeVal.text = player.time.ToString();
        coinVal.text = player.coins.ToString();
        slainVal.text = player.killCount.ToString();

        gameOver = true;
        // Pausing after the flag is set keeps the game frozen, because Escape can no longer
        // unpause it.
        paused = true;
        gameOverPanel.SetActive(true);
    }
}
