/*
 * Each frame turns this object to face the way the main camera faces, matching its up direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    Camera m_Camera;
    private void Start()
    {
        m_Camera = Camera.main;
    }

    void Update()
    {
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
         m_Camera.transform.rotation * Vector3.up);

    }
}
