/*
 * Shows a playing card as a suit image and a value image taken from a CardDatabase and colors both
 * black or red by suit; Awake applies the serialized cardInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class LastHandCardImage : MonoBehaviour
{
	[Header("Images")]
	[Space]
	public Image suitImage;
	public Image valueImage;
	
	[Space]
	[Header("Card Database")]
	public CardDatabase cardDatabase;
	

	[Header("Card Info")]
	public CardInfo cardInfo = new CardInfo();
    
	private void Awake()
	{
		SetCardInfo(cardInfo.Suit, cardInfo.Value);
	}

	public void SetCardInfo(int suit, int value)
	{
		Suit = suit;
		Value = value;
	}

	private int Suit
	{
		get => cardInfo.Suit;
		set
		{
			cardInfo.Suit = value;
					
			Sprite suitSprite = cardDatabase.suitSprites[value];

			suitImage.sprite = suitSprite;

			// Suits 0 and 3 are drawn black; any other suit is drawn red.
			if (value == 0 || value == 3)
			{
				SetColor(cardDatabase.black);
			}
			else
			{
				SetColor(cardDatabase.red);
			}
		}
	}

	private int Value
	{
		get => cardInfo.Value;
		set
		{
			cardInfo.Value = value;

			// Value sprites start at card value 2, so value 2 uses index 0 and value 10 uses index
			// 8.
			Sprite valueSprite = cardDatabase.valueSprites[value - 2];
						
			valueImage.sprite = valueSprite;
		}
	}
	
	private void SetColor(Color color)
	{
		valueImage.color = color;
		suitImage.color = color;
	}

	public CardInfo CardInfo => cardInfo;
}
