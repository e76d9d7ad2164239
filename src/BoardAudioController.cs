/*
 * Sets the ride and drift loops each frame from the board's grounded flag, speed and alignment;
 * while airborne, both go silent.
 */
using UnityEngine;

public class BoardAudioController : MonoBehaviour
{
    [SerializeField]
    public LongBoardControls LBC;
    public AudioSource rideSound;

    public AudioSource driftSound;

    void Start()
    {
        
    }

    void Update()
    {
        if (LBC.grounded)
        {
            // Both volumes reach full scale at half top speed. Alignment is split between them, so
            // rolling straight favours the ride sound and sliding sideways favours the drift
            // sound. Ride volume tops out at 0.8.
            rideSound.volume = 0.8f * Mathf.Clamp01(LBC.speed0to1 * 2) * LBC.dirDotABS;
            rideSound.pitch = 1 + LBC.speed0to1 * 0.4f;

            driftSound.volume = Mathf.Clamp01(LBC.speed0to1 * 2) * 1f * (1 - LBC.dirDotABS);
            driftSound.pitch = 1.2f + LBC.speed0to1 * 0.6f;
        }
        else
        {
            rideSound.volume = 0;
            driftSound.volume = 0;
        }
    }
}
