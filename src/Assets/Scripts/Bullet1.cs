/*
 * A player projectile that flies at the fixed velocity given to StartLife, spins at a random rate
 * in a random direction, and is destroyed once it leaves x ±4 or y ±6. Whatever it hits calls
 * Damaged with its own hp. This destroys the bullet once its hp runs out and spawns an explosion
 * at the target.
 */
using UnityEngine;

public class Bullet1 : MonoBehaviour
{
    [HideInInspector] public Player player;
    Rigidbody2D rg;
    [HideInInspector] public int hp;
    public Transform explosionPrefab;
    public Vector3 addExplosionPos;
    Vector2 velocity = Vector2.zero;
    public void StartLife(Vector2 speed, Vector2 speedRotRand, int startHP)
    {
        rg = GetComponent<Rigidbody2D>();
        hp = startHP;
        velocity = speed;
        float speedRot = Random.Range(speedRotRand.x, speedRotRand.y);
        // An integer Random.Range(0, 2) returns 0 or 1, so each spin direction has even odds.
        rg.angularVelocity = Random.Range(0, 2) <= 0 ? speedRot : -speedRot;
    }
    void Update()
    {
        rg.velocity = velocity;

        if (transform.position.x > 4 || transform.position.x < -4 ||
            transform.position.y > 6 || transform.position.y < -6)
            Destroy(gameObject);
    }
    public void Damaged(int dmg, Transform target)
    {
        if (hp - dmg > 0)
        {
            hp -= dmg;
        }
        else
        {
            Destroy(gameObject);
        }

        if(explosionPrefab != null)
        {
            Instantiate(explosionPrefab, target.position + addExplosionPos, Quaternion.Euler(0, 0, Random.Range(-180, 181)));
        }
    }
}
