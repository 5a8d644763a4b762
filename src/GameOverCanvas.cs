/*
 * Hide reloads the "Game" scene through the GameManager found once in Awake.
 */
using UnityEngine;

public class GameOverCanvas : MonoBehaviour
{
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    public void Hide()
    {
        gameManager.LoadScene("Game");
    }
}
