/*
 * Moves the boss around a box by picking random velocities on separate X and Y timers, fires every
 * entry of bullets as Bullet2 projectiles on a random timer, and flips between two move sprites.
 * Each Bullet1 hit trades hp with the boss. A lethal hit awards score, clears the stage's isBoss
 * flag and starts the death state, in which the boss drifts upward and is destroyed above y 15.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
    public Rigidbody2D rg;
    public SpriteRenderer sr;

    public int hp;

    public int addScore;

    public int currStageIndex;

    public Sprite move1Image;
    public Sprite move2Image;
    public Sprite attackImage;

    public Vector2 randTimeAttack;
    public Vector2 randSpeedX;
    public Vector2 randSpeedY;
    public Vector2 randTimeX;
    public Vector2 randTimeY;

    /// <summary>
    /// For each axis, x is the lower bound and y the upper bound; once past one, the next velocity
    /// is forced back toward the range.
    /// </summary>
    public Vector2 maxDistX;
    public Vector2 maxDistY;

    public AudioClip deathSound;
    public AudioClip blockSound;
    public float timeAnimationMove;
    public float timeAnimationAttack;
    public float volumeDeath;
    public float volumeBlock;

    /// <summary>
    /// Once set, Update runs only the death drift, so movement, attacks and animation stop.
    /// </summary>
    public bool death;
    /// <summary>
    /// Set by Attack and cleared when the animation timer runs out, so a second volley cannot start
    /// while the attack frame is showing.
    /// </summary>
    public bool attack;

    public float timerAnimation;
    public float timerAnimationAttack;

    public float timerX;
    public float timerY;

    /// <summary>
    /// One volley entry: the prefab, its spawn offset from the boss, a speed range for each axis, a
    /// spin range and a starting Z rotation in degrees.
    /// </summary>
    [System.Serializable]
    public struct Bullet
    {
        public Transform bullet;
        public AudioClip sound;
        public float volumeSound;
        public int damage;
        public Vector2 addPos;
        public Vector2 speedMin;
        public Vector2 speedMax;
        public Vector2 speedRotRand;
        public float rot;
    }

    public Bullet[] bullets;

    void Start()
    {
        
    }

    void Update()
    {
        if (!death)
        {
            if (timerX > 0) timerX -= 1 * Time.deltaTime;
            else
            {
                // Past the right bound, the speed is drawn between randSpeedX.x and 0, so with
                // randSpeedX (-3, 3) it heads left at up to 3 units per second. A localScale.x of
                // -1 mirrors the sprite to face that way.
                if (transform.position.x > maxDistX.y)
                {
                    transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
                    rg.velocity = new Vector2(Random.Range(randSpeedX.x, 0), rg.velocity.y);
                }
                else if (transform.position.x < maxDistX.x)
                {
                    transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                    rg.velocity = new Vector2(Random.Range(0, randSpeedX.y), rg.velocity.y);
                }
                else
                {
                    // Inside the box, the sign of the drawn speed chooses the facing.
                    rg.velocity = new Vector2(Random.Range(randSpeedX.x, randSpeedX.y), rg.velocity.y);

                    if (rg.velocity.x < 0)
                    {
                        transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
                    }
                    else
                    {
                        transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
                    }
                }

                timerX = Random.Range(randTimeX.x, randTimeX.y);
            }

            // The vertical axis follows the same rules as X on its own timer, without flipping.
            if (timerY > 0) timerY -= 1 * Time.deltaTime;
            else
            {
                if (transform.position.y > maxDistY.y)
                {
                    rg.velocity = new Vector2(rg.velocity.x, Random.Range(randSpeedY.x, 0));
                }
                else if (transform.position.y < maxDistY.x)
                {
                    rg.velocity = new Vector2(rg.velocity.x, Random.Range(0, randSpeedY.y));
                }
                else
                {
                    rg.velocity = new Vector2(rg.velocity.x, Random.Range(randSpeedY.x, randSpeedY.y));
                }

                timerY = Random.Range(randTimeY.x, randTimeY.y);
            }

            if(timerAnimationAttack > 0) timerAnimationAttack -= 1 * Time.deltaTime;
            else
            {
                Attack();
                timerAnimationAttack = Random.Range(randTimeAttack.x, randTimeAttack.y);
            }

            // When this timer expires, the two move frames swap. Any other sprite, such as the
            // attack frame, goes back to move1Image, and the attack flag and Attack's vertical
            // flip are undone.
            if (timerAnimation > 0) timerAnimation -= 1 * Time.deltaTime;
            else
            {
                if (sr.sprite == move1Image)
                {
                    sr.sprite = move2Image;
                }
                else if (sr.sprite == move2Image)
                {
                    sr.sprite = move1Image;
                }
                else
                {
                    sr.sprite = move1Image;
                }

                timerAnimation = timeAnimationMove;
                attack = false;
                transform.localScale = new Vector3(transform.localScale.x, 1, transform.localScale.z);
            }
        }
        else
        {
            // Starting from the -5 set in Death, velocity gains 15 per second, so the boss sinks
            // for about a third of a second (-5 + 15 × 0.33 ≈ 0) and then rises.
            rg.velocity += new Vector2(0, 15) * Time.deltaTime;
            if (transform.position.y > 15)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Shows attackImage for timeAnimationAttack seconds and spawns one Bullet2 per bullets entry.
    /// It does nothing while attack is still set.
    /// </summary>
    public void Attack()
    {
        if (!attack)
        {
            GetComponent<SpriteRenderer>().sprite = attackImage;
            timerAnimation = timeAnimationAttack;
            for (int i = 0; i < bullets.Length; i++)
            {
                if (bullets[i].sound != null)
                {
                    AudioSource.PlayClipAtPoint(bullets[i].sound, Vector3.zero, bullets[i].volumeSound);
                }
                Bullet2 b = Instantiate(bullets[i].bullet, transform.position + new Vector3(bullets[i].addPos.x, bullets[i].addPos.y, 0), Quaternion.Euler(new Vector3(0, 0, bullets[i].rot))).GetComponent<Bullet2>();
                b.boss = this;
                // Each axis speed is drawn on its own between speedMin and speedMax.
                b.StartLife(new Vector2(Random.Range(bullets[i].speedMin.x, bullets[i].speedMax.x), Random.Range(bullets[i].speedMin.y, bullets[i].speedMax.y)), bullets[i].speedRotRand, bullets[i].damage);
            }
            attack = true;
            transform.localScale = new Vector3(transform.localScale.x, -1, transform.localScale.z);
        }
    }

    /// <summary>
    /// Disables the collider so no further hits register, enables the first Obj component and
    /// starts the sink-then-rise exit.
    /// </summary>
    public void Death(Player player)
    {
        player.gm.gen.spawnworlds[player.gm.gen.currWorld].spawnObjs[currStageIndex].isBoss = false;
        AudioSource.PlayClipAtPoint(deathSound, Vector3.zero, volumeDeath);
        GetComponent<Collider2D>().enabled = false;
        GetComponents<Obj>()[0].enabled = true;
        rg.velocity = new Vector2(0, -5);
        death = true;
    }

    /// <summary>
    /// With boss hp 5 and bullet hp 3, the boss drops to 2, and Damaged(5) destroys the bullet
    /// because 3 - 5 is not above 0. Destroy waits until the end of the frame, so the later
    /// GetComponent reads still find the bullet.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.GetComponent<Bullet1>())
        {
            if(hp - coll.GetComponent<Bullet1>().hp <= 0)
            {
                AudioSource.PlayClipAtPoint(deathSound, Vector3.zero, volumeDeath);
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                coll.GetComponent<Bullet1>().player.gm.gen.AddScore(addScore);
                Death(coll.GetComponent<Bullet1>().player);
            }
            else
            {
                coll.GetComponent<Bullet1>().Damaged(hp, transform);
                hp -= coll.GetComponent<Bullet1>().hp;
                AudioSource.PlayClipAtPoint(blockSound, Vector3.zero, volumeBlock);
            }
        }
    }
}
