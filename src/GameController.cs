/*
 * Publishes the most recently awakened instance statically and restarts play by reloading the
 * active scene's build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Loads the active scene again.
    /// </summary>
    public void RESTART()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
