/*
 * Shows the menu and logs its first two arguments, so at least two are required.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestMenu : BaseMenu {

    public override void Show(params object[] args) {
        Debug.Log("TestMenu Show arg1= " + args[0] + " arg2= " + args[1]);
        gameObject.SetActive(true);
    }


}
