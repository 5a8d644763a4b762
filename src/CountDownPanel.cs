/*
 * Relays Go and Hide to the scene's LevelManager, found once in Awake, to start jumping or hide
 * panels.
 */
using UnityEngine;

public class CountDownPanel : MonoBehaviour 
{
    private LevelManager levelManager;

    private void Awake() 
    {
        levelManager = FindObjectOfType<LevelManager>();   
    }

    public void Go()
    {
        levelManager.StartJumping();
    }

    public void Hide()
    {
        levelManager.HidePanels();
    }

}
