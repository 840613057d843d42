/*
 * Cycles an Image through a sprite list while active is true, swapping one sprite each time a
 * switchSpeed-second countdown expires and wrapping back to the first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour
{
	public	Image				imageSource;
	public	List<Sprite>		sprites;
	private	float				timer;
	public	float				switchSpeed;
	private int					index;
	public	bool				active;

	private void Start()
	{
		timer = switchSpeed;
	}

	void Update()
	{
		if (active)
		{
			timer -= Time.deltaTime * 1f;

			if (timer <= 0f)
			{
				imageSource.sprite = sprites[index];
				index++;
				timer = switchSpeed;

				if (index >= sprites.Count) 
				{
					index = 0;
				}
			}	
		}
	}
}
