/*
 * Forwards a mouse click on this label to the linked boat spot's own click handler.
 */
using UnityEngine;

public class BoatLabel : MonoBehaviour
{
	[SerializeField]
	private BoatSpot boatSpot;

	private void OnMouseDown()
	{
		boatSpot.OnMouseDown();
	}
}
