/*
 * Places evenly spaced seat markers around a stadium-shaped track: straight edges of length
 * mStraightLength at y = ±mRadius, joined by semicircles of radius mRadius. doDots walks the track
 * clockwise from x = 0 on the bottom edge through five segments, carrying each segment's overshoot
 * into the next, and getDot supplies markers from a reusable pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PokerPositions : MonoBehaviour
{
	private float						mRadius = 2;
	private float						mStraightLength = 4;
	private float						mPerimeter;
	private float						mHalCirclePerimeter;
	/// <summary>
	/// Never assigned here, so the arcs stay centred on the origin like the straight edges.
	/// </summary>
	private Vector2						mCenter;
	public Transform					Dot;
	
	private List<Transform>				mDotList = new List<Transform>();
	private List<Vector3>				mPositionList = new List<Vector3>();

	int mDotAmount;

	private void Update() { }

	public void SetupPositions(int _playerAmount, float _radiusSides = 2, float _middleLength = 4)
	{
		mDotAmount			= _playerAmount;
		mRadius				= _radiusSides;
		mStraightLength		= _middleLength;
		
		doDots(mDotAmount);
	}

	void doDots(int _amount)
	{
		// Releasing every pooled marker first lets a smaller seat count reuse them.
		for (int o = 0; o < mDotList.Count; o++)
		{
			mDotList[o].gameObject.SetActive(false);
		}

		int amount = _amount;
		
		mPerimeter = 2 * (Mathf.PI * mRadius + mStraightLength);
		mHalCirclePerimeter = (mPerimeter - 2 * mStraightLength) / 2f;
		// Track distance between seats: radius 2 and length 4 give a perimeter near 20.57, so 8
		// seats sit about 2.57 apart.
		float dotPerimeter = mPerimeter / amount;

		int counter = 0;
		int dotCounter = 0;
		
		Vector2 position = new Vector2();
		
		float	middleAmount = 0;
		for (int i = 0; i < amount; ++i)
		{
			float value = (i) * -dotPerimeter;

			if (value >= -(mStraightLength / 2f))
			{
				position.x = value;
				position.y = -mRadius;			
				
				mPositionList.Add(position);
				
				Transform dot = getDot();
				
				dot.position = position;
				dot.parent = transform;
				
				++dotCounter;
				
			}
			else
			{
				// How far the next seat passes the edge's left end: 2.57 - 2 = 0.57 in the
				// example. If every seat fits, this stays 0 and the later loops place nothing.
				middleAmount = Mathf.Abs(position.x - dotPerimeter) - mStraightLength / 2f;
				
				break;
			}
		}
		
		counter = dotCounter;

		float halCircleAmount = mHalCirclePerimeter / middleAmount;
		// Overshoot / (πR) × 180 turns that distance into an arc angle, about 16.4° in the
		// example.
		float offsetDegrees2 = 180f / halCircleAmount;
		
		float conversion360 = (dotPerimeter / mHalCirclePerimeter) * 100f;
		// Arc angle per seat spacing, spacing / (πR) × 180, about 73.7° in the example.
		float degrees20 = ((360f * conversion360) / 100f) * (180f / 360f);
		
		for (int i = counter; i < amount; ++i)
		{
			// 180° is the left arc's bottom, 270° its leftmost point and 360° its top; the example
			// places seats at 196.4°, 270.1° and 343.8°.
			float degrees = (degrees20 * (i - counter)) + (180f + offsetDegrees2);
			
			if (degrees <= 360)
			{
				position.x = mCenter.x - (mStraightLength / 2f) + mRadius * Mathf.Sin(degrees * Mathf.Deg2Rad);
				position.y = mCenter.y + mRadius * Mathf.Cos(degrees * Mathf.Deg2Rad);
				
				mPositionList.Add(position);
				
				Transform dot = getDot();
				
				dot.position = position;
				dot.parent = transform;
				
				++dotCounter;
			}
			else
			{
				// Converts the angle past 360° back into distance, so 417.5° carries about 2.01
				// onto the top edge.
				middleAmount = dotPerimeter * ((degrees - 360f)/ degrees20);				
				break;
			}
		}


		counter = dotCounter;

		offsetDegrees2 = middleAmount;
		
		for (int i = counter; i < amount; ++i)
		{
			// In the example the next seat lands at x ≈ 0.006 on the top edge.
			float value = ((i - counter) * dotPerimeter) - (mStraightLength / 2f) + offsetDegrees2;
		
			if (value <= mStraightLength / 2f)
			{
				position.x = value;			
				position.y = mRadius;
				
				mPositionList.Add(position);
				
				Transform dot = getDot();
				
				dot.position = position;
				dot.parent = transform;
				
				++dotCounter;
			}
			else
			{
				middleAmount = Mathf.Abs(position.x + dotPerimeter) - (mStraightLength / 2f);					
				break;
			}
		}
		
		counter = dotCounter;
		
		halCircleAmount = mHalCirclePerimeter / middleAmount;
		offsetDegrees2 = 180f / halCircleAmount;
		
		conversion360 = (dotPerimeter / mHalCirclePerimeter) * 100f;
		degrees20 = ((360f * conversion360) / 100f) * (180f / 360f);
		
		// around Dots... 2
		for (int i = counter; i < amount; ++i)
		{
			// The right arc runs from 0° at its top to 180° at its bottom.
			float degrees = (degrees20 * (i - counter)) + (offsetDegrees2);
			
			if (degrees <= 180f)
			{
				position.x = mCenter.x + (mStraightLength / 2f) + mRadius * Mathf.Sin(degrees * Mathf.Deg2Rad);
				position.y = mCenter.y + mRadius * Mathf.Cos(degrees * Mathf.Deg2Rad);
				
				mPositionList.Add(position);
				
				Transform dot = getDot();
				
				dot.position = position;
				dot.parent = transform;
				
				++dotCounter;
			}
			else
			{
				middleAmount = dotPerimeter * ((degrees - 180f)/ degrees20);				
				break;
			}
		}


		counter = dotCounter;
		offsetDegrees2 = middleAmount;
		// Remaining dots go on the bottom edge moving left, with no end check, so every requested
		// seat gets a position.
		for (int i = counter; i < amount; ++i)
		{
			float value = -((i - counter) * dotPerimeter) + (mStraightLength / 2f) - offsetDegrees2;
			
			position.x = value;			
			position.y = -mRadius;				
			
			mPositionList.Add(position);
			
			Transform dot = getDot();
			
			dot.position = position;
			dot.parent = transform;
			
			++dotCounter;
		}
	}
	
	/// <summary>
	/// Returns the first inactive pooled marker, reactivated, or a new Dot instance added to the
	/// pool.
	/// </summary>
	private Transform getDot()
	{
		for (int i = 0; i < mDotList.Count; ++i)
		{
			if (!mDotList[i].gameObject.activeSelf)
			{
				mDotList[i].gameObject.SetActive(true);
				return mDotList[i];
			}
		}
		
		Transform dot = Instantiate(Dot, Vector3.zero, Quaternion.identity) as Transform;
		mDotList.Add(dot); 
		return dot;
	}
}
