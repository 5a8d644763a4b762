using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the diver's oxygen, and is brought into focus while a station refills it.
/// </summary>
public class OxygenIndicator : MonoBehaviour
{
    #region Inspector Variables ############################################################
    [SerializeField]
    private Text amountText;
    #endregion Inspector Variables #########################################################

    #region Private Variables ##############################################################
    private Animator animator;
    private int amount;
    #endregion Private Variables ###########################################################

    #region Unity Callbacks ################################################################
    void Awake()
    {
        animator = GetComponent<Animator>();
    }
    #endregion Unity Callbacks #############################################################

    #region Public Methods #################################################################
    public int Amount
    {
        get
        {
            return amount;
        }

        set
        {
            amount = value;
            amountText.text = amount.ToString();
        }
    }

    public void IsFocusAnimation(bool isFocus)
    {
        animator.SetBool("IsFocus", isFocus);
    }
    #endregion Public Methods ##############################################################
}
