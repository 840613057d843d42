/*
 * Implements IPointerUpHandler, so the EventSystem delivers pointer-up events to this object, but
 * OnPointerUp, Start and Update all have empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RaiseBarPresetScript : MonoBehaviour, IPointerUpHandler
{
    #region Public Methods

    #region Interface Actions

    public void OnPointerUp(PointerEventData eventData)
    {
    }

    #endregion Interface Actions

    #endregion Public Methods

    #region Private Methods

    private void Start()
    {

    }

    private void Update()
    {

    }

    #endregion Private Methods
}
