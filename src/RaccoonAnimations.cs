/*
 * Drives the rider's animator from board state each frame, blending a hand steer value from drift
 * and steering and toggling hand spark effects.
 */
using UnityEngine;

public class RaccoonAnimations : MonoBehaviour
{
    public LongBoardControls LBC;
    public Animator anim;
    private float handVal;
    public ParticleSystem leftHandSparks;
    public ParticleSystem rightHandSparks;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (LBC.speed0to1 > 0.1f)
        {
            // Example: driftVal 0.5 and steerDir -1 give 1.0 + 0.2 = 1.2, clamped to 1. Below 0.1
            // speed handVal is not updated and keeps its last value, which the spark check below
            // still reads.
            handVal = Mathf.Clamp(LBC.driftVal * 2 + -LBC.steerDir * 0.2f, -1, 1);
           
            anim.SetFloat("steer", handVal);

        }

        anim.SetBool("drifting", LBC.drifting);
        anim.SetFloat("goFast", Mathf.Clamp01(LBC.lStickInputLerped.y));

        // Sparks need ground contact and more than 0.3 speed; a hand value beyond 0.8 lights the
        // left hand, and one below -0.8 lights the right hand.
        if (LBC.grounded && LBC.speed0to1 > 0.3f)
        {
            if (handVal > 0.8f)
            {
                if (!leftHandSparks.isPlaying) leftHandSparks.Play();
            }
            else
            {
                if(leftHandSparks.isPlaying) leftHandSparks.Stop();
            }

            if (handVal < -0.8f)
            {
                if (!rightHandSparks.isPlaying) rightHandSparks.Play();
            }
            else
            {
                if(rightHandSparks.isPlaying) rightHandSparks.Stop();
            }
        }
        else
        {
            if(rightHandSparks.isPlaying) rightHandSparks.Stop();
            if(leftHandSparks.isPlaying) leftHandSparks.Stop();
        }
    }
}
