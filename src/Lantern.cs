/*
 * Lights up for good the first time the shrine comes within MikoshiRadius, plays a sound once and
 * fades its child spotlight in. GameManager reads isLit to decide the win.
 */
using UnityEngine;

public class Lantern : MonoBehaviour
{
    public bool isLit { get; private set; }
    public float MikoshiRadius = 1.0f;
    private Light spotlight;
    private Transform mikoshi;
    const float LIGHT_LIT_SPEED = 0.1f;
    float originalIntensity;

    [SerializeField] private AudioSource refSoundLight;

    void Awake()
    {
        spotlight = GetComponentInChildren<Light>();
        originalIntensity = spotlight.intensity;
        // Stays dark until lit; the intensity set in the scene is kept as the target.
        spotlight.intensity = 0;
    }

    void Start()
    {
        mikoshi = FindObjectOfType<MikoshiMovement>().transform;
    }

    void Update()
    {
        if (!isLit)
        {
            if ((mikoshi.position - transform.position).magnitude < MikoshiRadius)
            {
                isLit = true;
                spotlight.gameObject.SetActive(true);
                refSoundLight.Play();
            }
        }

        if (isLit)
        {
            // Intensity rises by 0.1 per frame, not per second, up to the saved value; a target of
            // 1 is reached in ten frames.
            spotlight.intensity += LIGHT_LIT_SPEED;
            spotlight.intensity = Mathf.Clamp(spotlight.intensity, 0, originalIntensity);
        }
    }
}
