/*
 * A pickup: when a Player enters its trigger, it adds coins or fires through that player's
 * GameManager, plays a sound and destroys itself. It also destroys itself below local y -10.
 */
using UnityEngine;

public class Money : MonoBehaviour
{
	public AudioClip soundPick;
	public float volume;
	public Vector2Int count;
	public enum MoneyType {coins, fires};
	public MoneyType moneyType;
    void Update()
    {
        if (transform.localPosition.y < -10)
        {
            Destroy(gameObject);
        }
    }
	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.GetComponent<Player>())
		{
			// Integer Random.Range excludes count.y, so (1, 5) gives 1 to 4.
			if(moneyType == MoneyType.coins)
				coll.GetComponent<Player>().gm.AddCoins(Random.Range(count.x, count.y));
			else if(moneyType == MoneyType.fires)
				coll.GetComponent<Player>().gm.AddFires(Random.Range(count.x, count.y));
			
			AudioSource.PlayClipAtPoint(soundPick, Vector3.zero, volume);
			Destroy(gameObject);
		}
	}
}
