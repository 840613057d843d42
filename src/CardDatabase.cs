/*
 * Inspector-set sprites for suits and card values, and the red and black colours for cards.
 */
using UnityEngine;

public class CardDatabase : MonoBehaviour 
{
	[Header("Sprites")]
	public Sprite[] suitSprites;
	public Sprite[] valueSprites;

	[Space]
	[Header("Card Colors")]
	public Color red;
	public Color black;	
}
