using UnityEngine;

/// <summary>
/// Plays the game's sounds once each through its AudioSource, and only while sounds are on. The
/// first instance survives scene loads and answers for the others.
/// </summary>
public class SoundsManager : MonoBehaviour
{
    private static SoundsManager instance;

    #region Inspector Variables ############################################################
    [SerializeField]
    private AudioClip jumpClip;

    [SerializeField]
    private AudioClip kickClip;

    [SerializeField]
    private AudioClip deadClip;

    [SerializeField]
    private AudioClip newCoinClip;

    [SerializeField]
    private AudioClip pickupCoinClip;

    [SerializeField]
    private AudioClip pickupPearlClip;

    [SerializeField]
    private AudioClip fishJumpClip;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    private AudioSource audioSource;
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
    public SoundsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GetComponent<SoundsManager>();
            }

            return instance;
        }
    }

    public void Jump()
    {
        Play(jumpClip);
    }

    public void Kick()
    {
        Play(kickClip);
    }

    public void Dead()
    {
        Play(deadClip);
    }

    public void NewCoin()
    {
        Play(newCoinClip);
    }

    public void PickupCoin()
    {
        Play(pickupCoinClip);
    }

    public void PickupPearl()
    {
        Play(pickupPearlClip);
    }

    public void FishJump()
    {
        Play(fishJumpClip);
    }
    #endregion Public Methods ##############################################################

    #region Private Methods ################################################################
    private void Play(AudioClip clip)
    {
        if (Settings.Sounds)
        {
            audioSource.PlayOneShot(clip);
        }
    }
    #endregion Private Methods #############################################################
}
