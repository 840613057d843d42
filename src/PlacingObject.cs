/*
 * Editor-only helper that pins an object at radius 27 from its parent's origin and turns it along
 * the surface it faces.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PlacingObject : MonoBehaviour
{
    private static float targetRadius = 27f; // this is a reasonable enough radius that still makes the position easy to change
    private void Update()
    {
        if (Application.isPlaying) return;
        var dist = Vector3.Distance(Vector3.zero, transform.localPosition);
        if (dist == 0) return;
        // Rescales the offset to length 27: a local position of (3, 4, 0) is 5 away and becomes
        // (16.2, 21.6, 0).
        transform.localPosition *= targetRadius / dist;

        RaycastHit hit;
        var rotation = new Quaternion();
        if (Physics.Raycast(transform.position, (transform.parent != null ? transform.parent.position : Vector3.zero) - transform.position, out hit))
        { 
            rotation.SetLookRotation(hit.normal);
            transform.rotation = rotation;
        }
    }
}
