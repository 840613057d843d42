/*
 * Shows or hides five inspector-assigned groups of objects, one public toggle per group, each
 * flipping a whole group based on its first object's current state.
 */
using UnityEngine;

public class GameObjectDisabler : MonoBehaviour
{
    public GameObject[] lines;
    public GameObject[] spots;
    public GameObject[] world;
    public GameObject[] lights;
    public GameObject[] ui;

    private bool disabled;

    public void ToggleUI()
    {
        Toggle(ui);
    }
    public void ToggleWorld()
    {
        Toggle(world);
    }
    public void ToggleSpots()
    {
        Toggle(spots);
    }
    public void ToggleLines()
    {
        Toggle(lines);
    }
    public void ToggleLights()
    {
        Toggle(lights);
    }

    public void Toggle(GameObject[] toDisable)
    {
        // The first object decides for the group: if it is active in the hierarchy, every object
        // is deactivated, otherwise all are activated, so a mixed group ends up uniform.
        disabled = toDisable[0].activeInHierarchy;

        for (int i = 0; i < toDisable.Length; i++)
        {
            toDisable[i].SetActive(!disabled);
        }
    }
}
