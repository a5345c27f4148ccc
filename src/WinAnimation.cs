/*
 * Plays the win: on start it fades out the pile places, plays the win sound and, in a parallel
 * coroutine, flings every child card along a straight random path while spinning it, hiding each
 * card when its random lifetime ends. fadeoutDelay seconds after start, GameState switches to
 * restarting. The explosion coroutine keeps stepping until maxLifetime + fadeoutDelay seconds
 * after the cards launch.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class WinAnimation : MonoBehaviour
{

    [Tooltip("Seconds before playing sound")]
    public float soundDelay = 0.3f;
    [Tooltip("Seconds before animating cards")]
    public float explosionDelay = 1.6f;
    [Tooltip("Seconds before starting to fade out")]
    public float fadeoutDelay = 11.0f;

    public Vector3 minVelocity = new Vector3(-1, -0.5f, -0.5f);
    public Vector3 maxVelocity = new Vector3(1, 0.5f, 10);

    public Vector3 minAngularVelocity = new Vector3(-100, -50f, -180);
    public Vector3 maxAngularVelocity = new Vector3(100, 50f, 180);

    public float minLifetime = 2f;
    public float maxLifetime = 3f;
    

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so the wait below does not block the frame.
    /// </summary>
    public IEnumerator Start()
    {
        GetComponent<PlaceVisibilityModifier>().FadeOut();
        SoundManager.instance.PlayWin();

        StartCoroutine(ExplodeCards());

        yield return new WaitForSeconds(fadeoutDelay);
        
        GetComponentInParent<GameState>().SwitchToRestarting();
    }




    private IEnumerator ExplodeCards()
    {
        yield return new WaitForSeconds(explosionDelay);

        // Cards are collected only after the delay, so this takes the CardView children present at
        // that moment.
        CardView[] cardViews = GetComponentsInChildren<CardView>();
        Particle[] particles = cardViews.Select(v => new Particle(this, v.gameObject.transform)).ToArray();
        float startTime = Time.time;
        float time;
        // time counts seconds since launch; with the defaults the loop ends 14 s after launch,
        // well after each card's 2 to 3 s lifetime has hidden it.
        do
        {
            time = Time.time - startTime;
            for (int i = 0; i < particles.Length; i++)
            {
                // Indexing the array updates each struct in place; a foreach copy would lose the
                // cleared transform.
                particles[i].Update(time);
            }
            yield return null;
        } while(time <= (maxLifetime + fadeoutDelay));
    }

    /// <summary>
    /// Per-card motion state captured at launch; position and rotation are recomputed from it each
    /// frame rather than accumulated.
    /// </summary>
    struct Particle {
        public Transform transform;
        public Vector3 startPosition;
        public Vector3 startRotation;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float lifetime;

        public Particle(WinAnimation anim, Transform transform) {
            this.transform = transform;
            startPosition = transform.position;
            startRotation = transform.rotation.eulerAngles;
            velocity = RandomVec(anim.minVelocity, anim.maxVelocity);
            angularVelocity = RandomVec(anim.minAngularVelocity, anim.maxAngularVelocity);
            lifetime = Random.Range(anim.minLifetime, anim.maxLifetime);
        }

        public void Update(float time) {
            // Past its lifetime the card is hidden once and the transform is dropped, so later
            // calls return at once.
            if(time >= lifetime) {
                if(transform != null) {
                    transform.gameObject.SetActive(false);
                    transform = null;
                }
                return;
            }
            transform.position = startPosition + velocity * time;
            transform.rotation = Quaternion.Euler(startRotation + time * angularVelocity);
        }

        /// <summary>
        /// Draws each axis independently between its minimum and maximum.
        /// </summary>
        static Vector3 RandomVec(Vector3 minValues, Vector3 maxValues) {
            return new Vector3(Random.Range(minValues.x, maxValues.x),
                    Random.Range(minValues.y, maxValues.y),
                    Random.Range(minValues.z, maxValues.z));
        }
    }
}
