/*
 * Holds the scene's LinkedLine list behind a static Instance and looks lines up by name, by both
 * end spots, or by any touching spot. It can also connect or fade all lines at once. Lookups that
 * find nothing log a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineManager : MonoBehaviour
{
    public static LineManager Instance;

    public List<LinkedLine> lines;

    private void Awake() {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Only this component is destroyed on a duplicate, not its GameObject.
            Destroy(this);
        }
            
        if (lines == null)
        {
            lines = new List<LinkedLine>();
        }
    }

    public LinkedLine GetLine(string name)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].name == name)
                return lines[i];
        }

        Debug.LogWarning("Line [" + name + "] could not be found!");
        return null;
    }

    public LinkedLine GetLine(Spot from, Spot to)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // Ends match in either order, so GetLine(a, b) and GetLine(b, a) return the same line.
            if ((lines[i].from == from && lines[i].to == to) ||
                (lines[i].from == to && lines[i].to == from))
                return lines[i];
        }
        
        Debug.LogWarning("Line from [" + from.name + "] to [" + to.name + "] could not be found!");
        return null;
    }

    public List<LinkedLine> GetAllLinesForSpot(Spot spot)
    {
        List<LinkedLine> ls = new List<LinkedLine>();
        for (int i = 0; i < lines.Count; i++)
        {
            if (lines[i].from == spot || lines[i].to == spot)
                ls.Add(lines[i]);
        }

        // An empty list, not null, is returned when no line touches the spot.
        if (ls.Count == 0)
            Debug.LogWarning("No lines found for [" + spot.name + "]");
        
        return ls;
    }

    /// <summary>
    /// ContextMenu makes this runnable from the component's Inspector menu.
    /// </summary>
    [ContextMenu("Connect all lines")]
    public void ConnectAllLines()
    {
        for (int i = 0; i < lines.Count; i++)
            lines[i].Connect();
    }

    public void FadeAllLines(float fadeTo, float duration)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            // Only exactly 1 fades in; any other value, such as 0 or 0.5, fades out, and fadeTo
            // itself is not passed on.
            if(fadeTo == 1)
                lines[i].FadeIn(duration);
            else
                lines[i].FadeOut(duration);
        }
    }

}
