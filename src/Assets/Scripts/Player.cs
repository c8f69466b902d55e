/*
 * Drives the player character. Each frame it turns a drag, measured from where the touch or mouse
 * press began, into a per-axis speed factor, keeps the body inside a fixed box and flips the
 * sprite to face the drag. Update scales that factor by speed into moveScale, and the first line
 * of the next Update hands moveScale to the rigidbody. Attack spawns the configured bullets, and
 * the attack flag with the animation timer blocks further attacks until the attack pose times out.
 * Death flags the game manager, disables the collider and starts a short hop and fall, which the
 * dead branch of Update runs.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour
{
    public Rigidbody2D rg;

    public GameManager gm;

    public SpriteRenderer sr;
    /// <summary>
    /// Sprites are compared by reference in the animation step; any sprite other than the two move
    /// frames, such as the attack pose, resets the cycle to move1Image.
    /// </summary>
    public Sprite move1Image, move2Image, attackImage, deathImage;

    /// <summary>
    /// Seconds between swaps of the two move frames; timeAnimationAttack is how long the attack
    /// pose, and with it the attack lockout, lasts.
    /// </summary>
    public float timeAnimationMove;
    public float timeAnimationAttack;

    public float volumeAttack;
    public float volumeDeath;

    /// <summary>
    /// Each entry spawns one projectile on every successful Attack call.
    /// </summary>
    public Bullet[] bullets;

    public AudioClip deathSound;
    public AudioClip attackSound;

    /// <summary>
    /// Maximum velocity per axis, multiplied component-wise by cof.
    /// </summary>
    public Vector2 speed;
    /// <summary>
    /// Drag distance, passed through GUIR.Resize before use, at which an axis reaches full speed.
    /// </summary>
    public float joystikDist;
    /// <summary>
    /// tpos is the screen point where the current press began, dists the last Dist result per axis,
    /// cof the per-axis speed factor from -1 to 1, and moveScale the velocity given to the
    /// rigidbody.
    /// </summary>
    [HideInInspector]
    public Vector2 tpos, dists, cof, moveScale;

    /// <summary>
    /// Counts down in seconds to the next sprite change.
    /// </summary>
    [HideInInspector]
    public float timerAnimation;

    [HideInInspector]
    public bool death;

    /// <summary>
    /// Set by Attack and cleared when the animation timer next runs out; Attack does nothing while
    /// it is set.
    /// </summary>
    [HideInInspector]
    public bool attack;

    /// <summary>
    /// Spawn settings for one projectile: prefab, damage, offset from the player, random speed
    /// range, spin passed on, and fixed z rotation in degrees.
    /// </summary>
    [Serializable]
    public struct Bullet
    {
        public Transform bullet;
        public int damage;
        public Vector2 addPos;
        public Vector2 speedMin;
        public Vector2 speedMax;
        public Vector2 speedRotRand;
        public float rot;
    }

    private void Start()
    {
        death = false;
    }

    private void Update()
    {
        // Uses the moveScale computed in the previous frame or set by Death, so input takes effect
        // one frame later.
        rg.velocity = moveScale;

        // Once dead, neither input nor animation runs; only the fall in the else branch below.
        if (!death)
        {
            // if game never end
            if (!gm.gameOver)
            {
                #region move code

                #region android

                // phone pk
                if (Application.platform == RuntimePlatform.Android)
                {
                    // With no touch at all, the else at the end of this block clears the anchor
                    // and velocity.
                    if (Input.touchCount > 0)
                    {
                        // click for attack
                        if (Input.GetTouch(0).phase == TouchPhase.Began)
                        {
                            Attack();
                            // The first finger's starting point becomes the virtual joystick
                            // centre for the whole drag.
                            tpos = Input.GetTouch(0).position;
                        }

                        // endtouch and else for cancel move
                        if (Input.GetTouch(0).phase == TouchPhase.Canceled || Input.GetTouch(0).phase == TouchPhase.Ended)
                        {
                            // Lifting or losing the finger stops movement at once and clears the
                            // anchor.
                            cof = tpos = moveScale = Vector2.zero;
                        }

                        // touch stay
                        if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                        {
                            // A second finger tapping while the first one drags also attacks.
                            if (Input.touchCount == 2)
                            {
                                if (Input.GetTouch(1).phase == TouchPhase.Began)
                                {
                                    Attack();
                                }
                            }
      
                            // if cuord now were more current 
                            #region top

                            if (Input.GetTouch(0).position.y > tpos.y)
                            {
                                // last position
                                if (transform.position.y < 5)
                                {
                                    // With R the resized joystikDist, tpos.y 200 and R 100, a
                                    // touch at y 250 gives Dist(250, 300, -1) = 50, so cof.y =
                                    // (100 - 50) / 100 = 0.5; the factor rises linearly from 0 at
                                    // the anchor to 1 at R above it, and Dist returns 0 beyond
                                    // that, keeping cof.y at 1.
                                    dists.y = Dist(Input.GetTouch(0).position.y, tpos.y + GUIR.Resize(joystikDist), -1);
                                    if (dists.y <= GUIR.Resize(joystikDist)) cof.y = 1 * (GUIR.Resize(joystikDist) - dists.y) / GUIR.Resize(joystikDist);
                                    else cof.y = 1;
                                }

                                else if (transform.position.y >= 5)
                                {
                                    // At the top edge the position is snapped to 5 and the
                                    // vertical factor zeroed, so dragging up cannot push past y 5,
                                    // while dragging down still works.
                                    transform.position = new Vector3(transform.position.x, 5, transform.position.z);
                                    cof.y = 0;
                                }

                            }
                            #endregion

                            #region down

                            // if cuord now were less current
                            else if (Input.GetTouch(0).position.y < tpos.y)
                            {
                                // last position
                                if (transform.position.y > -5)
                                {
                                    // Mirror of the upward case: with tpos.y 200 and R 100, a
                                    // touch at y 150 gives Dist(150, 100, 1) = 50, so cof.y =
                                    // -(100 - 50) / 100 = -0.5.
                                    dists.y = Dist(Input.GetTouch(0).position.y, tpos.y - GUIR.Resize(joystikDist), 1);
                                    if (dists.y <= GUIR.Resize(joystikDist)) cof.y = -1 * (GUIR.Resize(joystikDist) - dists.y) / GUIR.Resize(joystikDist);
                                    else cof.y = -1;
                                }

                                else if (transform.position.y <= -5)
                                {
                                    transform.position = new Vector3(transform.position.x, -5, transform.position.z);
                                    cof.y = 0;
                                }

                            }
                            #endregion

                            else
                                cof.y = dists.y = moveScale.y = 0;

                            // if cuord now were more current 
                            #region right

                            if (Input.GetTouch(0).position.x > tpos.x)
                            {
                                // last position
                                if (transform.position.x < 2.5f)
                                {
                                    dists.x = Dist(Input.GetTouch(0).position.x, tpos.x + GUIR.Resize(joystikDist), -1);
                                    if (dists.x <= GUIR.Resize(joystikDist)) cof.x = 1 * (GUIR.Resize(joystikDist) - dists.x) / GUIR.Resize(joystikDist);
                                    else cof.x = 1;

                                    // Facing right restores positive x scale; the left branch
                                    // mirrors the sprite with -1.
                                    transform.localScale = new Vector3(1, 1, 1);
                                }

                                else if (transform.position.x >= 2.5f)
                                {
                                    // The horizontal range is -2.5 to 2.5, enforced the same way
                                    // as the vertical one.
                                    transform.position = new Vector3(2.5f, transform.position.y, transform.position.z);
                                    cof.x = 0;
                                }
                            }
                            #endregion

                            #region left

                            // if cuord now were less current
                            else if (Input.GetTouch(0).position.x < tpos.x)
                            {
                                // last position
                                if (transform.position.x > -2.5f)
                                {
                                    dists.x = Dist(Input.GetTouch(0).position.x, tpos.x - GUIR.Resize(joystikDist), 1);
                                    if (dists.x <= GUIR.Resize(joystikDist)) cof.x = -1 * (GUIR.Resize(joystikDist) - dists.x) / GUIR.Resize(joystikDist);
                                    else cof.x = -1;

                                    transform.localScale = new Vector3(-1, 1, 1);
                                }

                                else
                                {
                                    transform.position = new Vector3(-2.5f, transform.position.y, transform.position.z);
                                    cof.x = 0;
                                }

                            }
                            #endregion

                            else
                                cof.x = dists.x = moveScale.x = 0;
                        }
                    }
                    else cof = tpos = moveScale = Vector2.zero;
                }
                #endregion

                #region pk

                // pk code
                else
                {
                    #region primary

                    // Pressing the mouse sets the anchor; on desktop only Space attacks, and the
                    // mouse button only steers.
                    if (Input.GetKeyDown(KeyCode.Mouse0)) tpos = Input.mousePosition;
                    if (Input.GetKeyDown(KeyCode.Space)) Attack();

                    #endregion

                    // if cuord now were more current 
                    if (Input.GetKey(KeyCode.Mouse0))
                    {
                        #region top

                        // Same joystick math as the touch path, reading the held mouse position
                        // instead of touch 0.
                        if (Input.mousePosition.y > tpos.y)
                        {
                            // last position
                            if (transform.position.y < 5)
                            {
                                dists.y = Dist(Input.mousePosition.y, tpos.y + GUIR.Resize(joystikDist), -1);
                                if (dists.y <= GUIR.Resize(joystikDist)) cof.y = 1 * (GUIR.Resize(joystikDist) - dists.y) / GUIR.Resize(joystikDist);
                                else cof.y = 1;
                            }

                            else
                            {
                                transform.position = new Vector3(transform.position.x, 5, transform.position.z);
                                cof.y = 0;
                            }

                        }
                        #endregion

                        #region down

                        // if cuord now were less current
                        else if (Input.mousePosition.y < tpos.y)
                        {
                            // last position
                            if (transform.position.y > -5)
                            {
                                dists.y = Dist(Input.mousePosition.y, tpos.y - GUIR.Resize(joystikDist), 1);
                                if (dists.y <= GUIR.Resize(joystikDist)) cof.y = -1 * (GUIR.Resize(joystikDist) - dists.y) / GUIR.Resize(joystikDist);
                                else cof.y = -1;
                            }

                            else
                            {
                                transform.position = new Vector3(transform.position.x, -5, transform.position.z);
                                cof.y = 0;
                            }

                        }
                        #endregion

                        else
                            cof.y = dists.y = moveScale.y = 0;

                        // if cuord now were more current 
                        #region right

                        if (Input.mousePosition.x > tpos.x)
                        {
                            // last position
                            if (transform.position.x < 2.5f)
                            {
                                dists.x = Dist(Input.mousePosition.x, tpos.x + GUIR.Resize(joystikDist), -1);
                                if (dists.x <= GUIR.Resize(joystikDist)) cof.x = 1 * (GUIR.Resize(joystikDist) - dists.x) / GUIR.Resize(joystikDist);
                                else cof.x = 1;

                                transform.localScale = new Vector3(1, 1, 1);
                            }

                            else
                            {
                                transform.position = new Vector3(2.5f, transform.position.y, transform.position.z);
                                cof.x = 0;
                            }
                        }
                        #endregion

                        #region left

                        // if cuord now were less current
                        else if (Input.mousePosition.x < tpos.x)
                        {
                            // last position
                            if (transform.position.x > -2.5f)
                            {
                                dists.x = Dist(Input.mousePosition.x, tpos.x - GUIR.Resize(joystikDist), 1);
                                if (dists.x <= GUIR.Resize(joystikDist)) cof.x = -1 * (GUIR.Resize(joystikDist) - dists.x) / GUIR.Resize(joystikDist);
                                else cof.x = -1;

                                transform.localScale = new Vector3(-1, 1, 1);
                            }

                            else
                            {
                                transform.position = new Vector3(-2.5f, transform.position.y, transform.position.z);
                                cof.x = 0;
                            }

                        }
                        #endregion

                        else
                            cof.x = dists.x = moveScale.x = 0;
                    }

                    // Releasing the button stops movement and clears the anchor, as a lifted
                    // finger does.
                    if (Input.GetKeyUp(KeyCode.Mouse0))
                    {
                        cof = tpos = moveScale = Vector2.zero;
                    }
                }
                #endregion

                // Component-wise product, for example speed (4, 6) times cof (0.5, -1) gives a
                // velocity of (2, -6).
                moveScale = speed * cof;
                #endregion
            }

            #region anim

            // The animation runs even after gameOver, as long as the player is alive.
            if (timerAnimation > 0)
                timerAnimation -= 1 * Time.deltaTime;
            else
            {
                // Alternates the two move frames; from any other sprite it starts over at
                // move1Image.
                if (sr.sprite == move1Image) sr.sprite = move2Image;
                else if (sr.sprite == move2Image) sr.sprite = move1Image;
                else sr.sprite = move1Image;

                timerAnimation = timeAnimationMove;
                // Clearing attack only here makes the attack cooldown equal to
                // timeAnimationAttack.
                attack = false;
            }

            #endregion
        }

        else
        {
            // After Death's upward speed of 5, subtracting 15 per second stops the rise after
            // about a third of a second, then the body falls until y reaches -6, where vertical
            // speed is set to 0.
            if (transform.position.y > -6)
                moveScale.y -= 15 * Time.deltaTime;
            else
                moveScale.y = 0;
        }
    }

    public void Attack()
    {
        // Repeated calls during the attack pose are ignored, which covers both the touch and the
        // keyboard triggers.
        if (!attack)
        {
            sr.sprite = attackImage;
            timerAnimation = timeAnimationAttack;
            AudioSource.PlayClipAtPoint(attackSound, Vector3.zero, volumeAttack);

            for (int i = 0; i < bullets.Length; i++)
            {
                // Spawns the prefab at the player position plus addPos, rotated rot degrees about
                // z, and reads its Bullet1 component.
                Bullet1 bullet = Instantiate(bullets[i].bullet, transform.position + new Vector3(bullets[i].addPos.x, bullets[i].addPos.y), Quaternion.Euler(new Vector3(0, 0, bullets[i].rot))).GetComponent<Bullet1>();
                bullet.player = this;
                // Each axis speed is drawn independently between speedMin and speedMax; spin and
                // damage are passed on unchanged.
                bullet.StartLife(new Vector2(UnityEngine.Random.Range(bullets[i].speedMin.x, bullets[i].speedMax.x), UnityEngine.Random.Range(bullets[i].speedMin.y, bullets[i].speedMax.y)), bullets[i].speedRotRand, bullets[i].damage);
            }

            attack = true;
        }
    }

    public void Death()
    {
        // Setting gameOver stops input handling in Update, and death also stops the animation.
        gm.gameOver = true;
        death = true;

        AudioSource.PlayClipAtPoint(deathSound, Vector3.zero, volumeDeath);

        // With the collider off, this body takes part in no further trigger contacts.
        GetComponent<Collider2D>().enabled = false;
        sr.sprite = deathImage;

        // Starts the death hop; Update then pulls moveScale.y down each frame.
        moveScale = new Vector2(0, 5);
    }

    #region math
    /// <summary>
    /// retval -1 gives how far a is below b, 0 the absolute difference, and 1 how far a is above b,
    /// with 0 otherwise; for example Dist(3, 5, -1) is 2 and Dist(3, 5, 1) is 0.
    /// </summary>
    public static float Dist(float a, float b, int retval = 0)
    {
        float c = a - b;

        if (retval == -1)
        {
            return c < 0 ? -c : 0;
        }
        else if (retval == 0)
        {
            return c < 0 ? -c : c;
        }
        else if (retval == 1)
        {
            return c < 0 ? 0 : c;
        }
        else return 0;
    }
    #endregion
}
