/*
 * ButtonMessage variant on a Button that shows a percentage as its message before the base show
 * animation, e.g. 40 becomes "40%".
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CalendarButtonMessage : ButtonMessage
{
    public void Show(int percentage)
    {
        _messageText.text = $"{percentage}%";
        Show();
    }

    private void Close(string obj)
    {
        gameObject.SetActive(false);
    }

    public override void OnClick()
    {
        base.OnClick();
    }
}
