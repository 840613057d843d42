/*
 * Holds the status string of a purchase reply.
 */
using UnityEngine;

public class PurchaseProductResponse {

	public string status;
}
