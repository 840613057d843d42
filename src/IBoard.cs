/// <summary>
/// Holds text that can be set and then read back.
/// </summary>
internal interface IBoard
{
    void SetText(string str);
    string GetText();
}
