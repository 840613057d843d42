/*
 * In edit mode only, renames the GameObject on each update to its LinkedLine's from and to names
 * joined by a hyphen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LinkedLineNamer : MonoBehaviour
{
    LinkedLine myLine;

    void Update()
    {
        if(Application.isPlaying)
        {
            return;
        }
        //disable this editor only script on runtime

        if (myLine == null)
        {
            myLine = GetComponent<LinkedLine>();
        }
        if (myLine.from != null && myLine.to != null)
        {
            name = myLine.from.name + "-" + myLine.to.name;
        }
    }
}
