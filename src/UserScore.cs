/// <summary>
/// Pairs a user name with a numeric score value.
/// </summary>
public struct UserScore
{
    public string userName;
    public float value;

    public UserScore(float value, string userName)
    {
        this.value = value;
        this.userName = userName;
    }
}
