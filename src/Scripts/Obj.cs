/*
 * Cycles a SpriteRenderer through frames, showing each for a random time from its showTime range
 * divided by speed. It then loops or destroys itself, and it also destroys itself below local y
 * -10.
 */
using UnityEngine;




public class Obj : MonoBehaviour
{
	public Frame[] frames;
	public bool loop = true;
	public SpriteRenderer sr;
	[HideInInspector]public int currFrame;
	public float speed;
	[HideInInspector]public float showtimer;

    [System.Serializable]
	public struct Frame
	{
		public Sprite sprite;
		public Vector2 showTime;
	}
	void Start()
	{
		currFrame = 0;
	}

    void Update()
    {
		if(frames.Length > 0)
		{
        	if(showtimer > 0)
			{
				showtimer -= 1*Time.deltaTime*speed;
			}
			else
			{
				// showtimer starts at 0, so with two or more frames the first Update already steps
				// from frame 0 to frame 1.
				if(currFrame + 1 > (frames.Length - 1))
				{
					if(loop)
						currFrame = 0;
					else
						Destroy(gameObject);
				}
				else
				{
					currFrame++;
				}
				if(frames[currFrame].sprite != null)
					sr.sprite = frames[currFrame].sprite;
				else
					sr.sprite = null;
				showtimer = Random.Range(frames[currFrame].showTime.x, frames[currFrame].showTime.y);
			}
		}
		if(transform.localPosition.y < -10)
        {
            Destroy(gameObject);
        }
    }
}
