/*
 * Scrolls a strip of pooled sprite renderers to the left and recycles those far past the left
 * side. New ones are placed at the right edge of the last placed sprite until the next slot starts
 * at cameraWidth + 2 or beyond. Sprites must hold at least one entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxLayer : MonoBehaviour
{
	public List<Sprite> Sprites;
	public float poolSize = 5;
	public float Speed = 1;
	public float SpeedMultiplier = 1;

	public float StartPosition;
	public bool Randomise;
	public int SortingOrder;

	private List<SpriteRenderer> allSprites;
	private List<SpriteRenderer> usedSprites;
	private List<SpriteRenderer> availableSprites;
	
	private int spriteIndex;

	void Awake()
	{
		allSprites = new List<SpriteRenderer>();
		usedSprites = new List<SpriteRenderer>();
		availableSprites = new List<SpriteRenderer>();

		// poolSize is a float, so 5.5 creates 6 sprites.
		for(int i = 0; i < poolSize; i++)
		{
			createSprite();
		}
	}

	void createSprite()
	{
		GameObject obj = new GameObject("ParallaxSprite");
		obj.transform.SetParent(this.transform, false);

		SpriteRenderer rend = obj.AddComponent<SpriteRenderer>();

		if(spriteIndex >= Sprites.Count)
		{
			spriteIndex = 0;
		}

		// Sprites are assigned round-robin; with Randomise the pick is random, but the index still
		// advances.
		Sprite sprite = Sprites[spriteIndex++];

		if(Randomise)
		{
			// pick a random one
			sprite = Sprites[Random.Range(0, Sprites.Count)];
		}

		rend.sprite = sprite;
		rend.sortingOrder = SortingOrder;

		allSprites.Add(rend);
		availableSprites.Add(rend);
		rend.gameObject.SetActive(false);
	}

	SpriteRenderer nextSprite()
	{
		// Takes from the front of the available list and appends to the used list, so the last
		// used entry is the most recently placed, rightmost sprite.
		if(availableSprites.Count > 0)
		{
			SpriteRenderer rend = availableSprites[0];
			availableSprites.RemoveAt(0);
			usedSprites.Add(rend);
			return rend;
		}

		// When none are left, one sprite is created and the call repeats, so the pool grows by one
		// for each shortage.
		print("ParallaxLayer ** Not enough in pool");
		// oh noes - not enough available?
		createSprite();
		return nextSprite();
	}

	void placeNext()
	{
		float x = nextX;

		SpriteRenderer sprite = nextSprite();
		Vector3 pos = sprite.transform.localPosition;
		pos.x = x;
		sprite.transform.localPosition = pos;

		// make it visible!
		sprite.gameObject.SetActive(true);
	}

	float nextX
	{
		get
		{
			// The next placement starts at the last placed sprite's right edge, using its renderer
			// bounds width.
			if(usedSprites.Count == 0)
			{
				// Make sure the pattern is shown
				return StartPosition;
			}
			SpriteRenderer rend = usedSprites[usedSprites.Count-1];

			return rend.transform.localPosition.x + rend.bounds.size.x;
		}
	}

	public void UpdateLayer(float cameraWidth)
	{
		
		// move used sprites, check for reclaim
		for(int i = 0; i < usedSprites.Count; i++)
		{
			SpriteRenderer rend = usedSprites[i];

			Vector3 localPosition = rend.transform.localPosition;
			localPosition.x -= (Speed * SpeedMultiplier) * Time.deltaTime;
			rend.transform.localPosition = localPosition;

			// With camera width 20 and sprite width 5, a sprite is reclaimed once its x is below
			// -10 - 20 = -30.
			if(rend.transform.localPosition.x < (-cameraWidth * 0.5f) - (rend.sprite.bounds.size.x * 4))
			{
				// reclaim this sprite
				usedSprites.Remove(rend);
				availableSprites.Add(rend);
				rend.gameObject.SetActive(false);
				// Stepping back keeps the element that shifted into slot i from being skipped.
				i--;
			}
		}
		
		// while the last one is or will be onscreen, put another one in place
		while(nextX < cameraWidth + 2)
		{
			// add sprite to fill the gap
			placeNext();
		}
	}
}
