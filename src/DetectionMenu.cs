/*
 * A menu whose Show only forwards its arguments to BaseMenu.
 */
using UnityEngine;
using UnityEngine.UI;


public class DetectionMenu : BaseMenu {

    public override void Show(params object[] args) {
        base.Show(args);
    }
}
