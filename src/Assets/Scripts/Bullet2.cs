/*
 * An enemy projectile spawned by Boss.Attack that moves and leaves the screen like Bullet1. On
 * contact it kills a Player, trades hp with a Bullet1, or bursts on anything tagged "egghome",
 * choosing one of two sounds at random. Each case can spawn the optional explosion prefab.
 */
using UnityEngine;

public class Bullet2 : MonoBehaviour
{
    [HideInInspector] public Boss boss;
    Rigidbody2D rg;
    Vector2 velocity;
    [HideInInspector] public int hp;
    public AudioClip deathSound;
    public AudioClip blockSound;
    public float volumeDeath;
    public float volumeBlock;
    public Transform explosionPrefab;
    public Vector3 addExplosionPos;
    public void StartLife(Vector2 speed, Vector2 speedRotRand, int startHP)
    {
        rg = GetComponent<Rigidbody2D>();
        hp = startHP;
        velocity = speed;
        float speedRot = Random.Range(speedRotRand.x, speedRotRand.y);
        rg.angularVelocity = Random.Range(0, 2) <= 0 ? speedRot : -speedRot;
    }
    void Update()
    {
        // Velocity is rewritten every frame, so contacts and physics forces cannot bend the flight
        // path.
        rg.velocity = velocity;

        if (transform.position.x > 4 || transform.position.x < -4 ||
            transform.position.y > 6 || transform.position.y < -6)
            Destroy(gameObject);
    }
    /// <summary>
    /// Destroys the bullet when dmg is at least hp: hp 2 with dmg 2 leaves 0, which is not above 0.
    /// </summary>
    public void Damaged(int dmg)
    {
        if (hp - dmg > 0)
        {
            hp -= dmg;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.GetComponent<Player>())
        {
            coll.GetComponent<Player>().Death();
            Destroy(gameObject);
            if (explosionPrefab != null)
            {
                Instantiate(explosionPrefab, coll.transform.position + addExplosionPos, Quaternion.Euler(0, 0, Random.Range(-180, 181)));
            }
        }
        else if (coll.GetComponent<Bullet1>())
        {
            // Same exchange as Boss: with this hp 4 and Bullet1 hp 1, the Bullet1 takes 4 and is
            // destroyed, and this bullet keeps 3.
            if(hp - coll.GetComponent<Bullet1>().hp <= 0)
            {
                AudioSource.PlayClipAtPoint(deathSound, Vector3.zero, volumeDeath);
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                Destroy(gameObject);
            }
            else
            {
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                hp -= coll.GetComponent<Bullet1>().hp;
                AudioSource.PlayClipAtPoint(blockSound, Vector3.zero, volumeBlock);
            }
            if (explosionPrefab != null)
            {
                Instantiate(explosionPrefab, coll.transform.position + addExplosionPos, Quaternion.Euler(0, 0, Random.Range(-180, 181)));
            }
        }
        else if(coll.tag == "egghome")
        {
            // An integer range of 0 to 2 yields 0 or 1, so each sound has even odds.
            int randSound = Random.Range(0, 2);

            if(randSound > 0)
            {
                AudioSource.PlayClipAtPoint(blockSound, Vector3.zero, volumeBlock);
            }
            else
            {
                AudioSource.PlayClipAtPoint(deathSound, Vector3.zero, volumeDeath);
            }

            if (explosionPrefab != null)
            {
                Instantiate(explosionPrefab, transform.position + addExplosionPos, Quaternion.Euler(0, 0, Random.Range(-180, 181)));
            }

            Destroy(gameObject);
        }
    }
}
