/*
 * An obstacle that removes itself below local y -10 and kills a living player on contact. It
 * trades hit points with bullets, awarding score when destroyed, and vanishes with a random sound
 * when it meets an object tagged egghome.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    public int hp;

    public AudioClip soundBlocked;

    public AudioClip soundDeath;

    public Vector2Int addScore;

    public float randVolume;

    public string[] overLabels;

    private void Update()
    {
        if (transform.localPosition.y < -10)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        // touch the player
        if (coll.GetComponent<Player>() && !coll.GetComponent<Player>().death)
        {
            coll.GetComponent<Player>().Death();
            // overLabels must not be empty; integer Random.Range picks an index below its length.
            coll.GetComponent<Player>().gm.gameOverLable = overLabels[Random.Range(0, overLabels.Length)];
        }
        // hitted bullet
        else if (coll.GetComponent<Bullet1>())
        {
            // The trap dies when the bullet's hp covers its own, for example trap hp 3 against
            // bullet hp 5.
            if (hp - coll.GetComponent<Bullet1>().hp <= 0)
            {
                AudioSource.PlayClipAtPoint(soundDeath, Vector3.zero, randVolume);
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                // Integer Random.Range excludes addScore.y, so the score is from addScore.x to
                // addScore.y minus 1.
                coll.GetComponent<Bullet1>().player.gm.gen.AddScore(Random.Range(addScore.x, addScore.y));
                Destroy(gameObject);
            }
            else
            {
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                // Damaged is called first, so the bullet always receives the trap's hp from before
                // this hit.
                hp -= coll.GetComponent<Bullet1>().hp;

                AudioSource.PlayClipAtPoint(soundBlocked, Vector3.zero, randVolume);
            }
        }
        else if(coll.tag == "egghome")
        {
            // Yields 0 or 1, an even choice between the two sounds.
            int randSound = Random.Range(0, 2);

            if (randSound > 0)
            {
                AudioSource.PlayClipAtPoint(soundBlocked, Vector3.zero, randVolume);
            }
            else
            {
                AudioSource.PlayClipAtPoint(soundDeath, Vector3.zero, randVolume);
            }

            Destroy(gameObject);
        }
    }
}
