/*
 * Each LateUpdate, after other updates have moved things, turns the object toward the main camera:
 * either pointing at the camera's position or copying the camera's forward direction so it stays
 * parallel to the view.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    public bool rotateToCameraWorldPosition;
    public bool debug;
    private Camera _mainCamera;

    void Awake()
    {
        _mainCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (rotateToCameraWorldPosition)
        {
            transform.LookAt(_mainCamera.transform.position, _mainCamera.transform.up);
        }
        else
        {
            if (debug)
            {
                Debug.Log("c" + transform.rotation.eulerAngles);
            }
            gameObject.transform.forward = _mainCamera.transform.forward;
        }
    }
}
