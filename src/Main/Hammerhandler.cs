/*
 * Animates the hammer by rotating it toward a target transform, switching the target and swing
 * state whenever a target rotation is reached. At rest it bobs between the top and bottom resting
 * poses. A left click outside the cooldown plays a random sound and sends the hammer toward the
 * aim point, after which it returns to the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
 
[RequireComponent(typeof(AudioSource))]
public class Hammerhandler : MonoBehaviour
{
    public Transform restingPosBot;
    public Transform restingPosTop;
    public Transform aimPoint;
    public List<AudioClip> hammerSounds;
    public enum SwingState {Resting, Swinging, Returning}
    public SwingState swingState { get; private set; }
    public float speed = 25;
    public float swingingSpeedMultiplier = 14;
    public float returningSpeedMultiplier = 4;
    public float swingCooldown = 0.7f;
    private float? lastSwingedAt;

    private Transform to;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        to = restingPosTop;
    }

    // Update is called once per frame
    void Update()
    {
        if(Game.isPaused) {
            return;
        }
        var speedMult = 1f;
        if(swingState == SwingState.Returning) {
            speedMult = returningSpeedMultiplier;
        } else if(swingState == SwingState.Swinging) {
            speedMult = swingingSpeedMultiplier;
        }
        // Degrees per second are speed times the state's multiplier, so 25 × 14 = 350 while
        // swinging and 25 × 4 = 100 while returning.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, to.rotation, Time.deltaTime * speed * speedMult);
        rotateAim();
        if(Input.GetMouseButtonDown(0)) { // Left click
            // check if there was a 0.7 cooldown from last swing
            if(lastSwingedAt == null || lastSwingedAt < Time.time - swingCooldown) {
                lastSwingedAt = Time.time;
                onClick();
            }
        }
    }

    void rotateAim() {
        if(isApproximate(transform.rotation, aimPoint.rotation, 0.001f)) {
            swingState = SwingState.Returning;
            to = restingPosTop;
        } else if(isApproximate(transform.rotation, restingPosBot.rotation, 0.001f)) {
            swingState = SwingState.Resting;
            to = restingPosTop;
        } else if(isApproximate(transform.rotation, restingPosTop.rotation, 0.001f)) {
            swingState = SwingState.Resting;
            to = restingPosBot;
        }
    }

    void onClick() {
        audioSource.clip = hammerSounds[Random.Range(0, hammerSounds.Count)];
        audioSource.time = 0.25f;
        audioSource.Play();
        swingState = SwingState.Swinging;
        to = aimPoint;
    }

    public static bool isApproximate(Quaternion q1, Quaternion q2, float precision)
    {
        // Abs is used because q and -q describe the same rotation; with precision 0.001 the dot
        // must reach 0.999, which allows about 5 degrees of difference.
        return Mathf.Abs(Quaternion.Dot(q1, q2)) >= 1 - precision;
    }
}
