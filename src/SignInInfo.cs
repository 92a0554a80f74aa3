/// <summary>
/// A SignIn row, fields in column order: day (from 1), GameItem code, amount.
/// </summary>
public class SignInInfo
{
    public int signInNum;
    public int itemType;
    public int number;
}
