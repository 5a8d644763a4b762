/*
 * Flips the global Settings.Sounds flag on each button press and shows the disabled label whenever
 * sounds are off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sounds : MonoBehaviour {

    [SerializeField]
    private Text disabledText;

    void Start()
    {
        UpdateButton();
    }

    public void ButtonPressed()
    {
        Settings.Sounds = !Settings.Sounds;

        UpdateButton();
    }

    void UpdateButton()
    {
        disabledText.enabled = !Settings.Sounds;
    }
}
