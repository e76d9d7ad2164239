/*
 * Spins a 2D rigidbody wheel and pays out the slice it stops on. ActivateRoulette stores an
 * optional callback and applies a random torque. Each physics step then sets drag: light above
 * minAngularVelocity and heavy below it. The step also plays a tick and raises drag for that step
 * whenever the wheel enters a new slice. Once speed falls to minVelocityToWin after the 2 s
 * cooldown, the angle picks an entry from winnings, which is added as an instant trick before the
 * callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class RouletteTicker : MonoBehaviour
{
    //Settings
    public int piecesInRoulette = 6;    
    //What can you win?
    public List<int> winnings;    

    //Force
    public float minAngularVelocity = 10;
    public float slowAngularDrag = 1;
    public float fastAngularDrag = 0.1f;
    public float tickAngularDrag = 10;
    public float spinTorqueMin = 3000;
    public float spinTorqueMax = 4000;
    public float minVelocityToWin = 5;

    //Tick
    public Animator triangleAnimator;
    private int rotationLastTicked;

    //Audio
    private AudioSource audioSource;

    //RB
    private Rigidbody2D rb2D;

    //State
    private bool hasStopped = true;
    private float hasStoppedCooldown;

    //Callbacks
    private System.Action rouletteStoppedFeedback;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        rb2D = GetComponent<Rigidbody2D>();
    }

    public void ActivateRoulette(System.Action rouletteStopped = null)
    {
        if (rouletteStopped != null)
        {
            // A null argument keeps the previously stored callback instead of clearing it.
            rouletteStoppedFeedback = rouletteStopped;
        }
        
        hasStopped = false;
        // The cooldown keeps the stop check from firing before the torque has raised the speed
        // above minVelocityToWin.
        hasStoppedCooldown = 2;
        rb2D.AddTorque(Random.Range(spinTorqueMin, spinTorqueMax));
    }

    void RouletteStopped()
    {
        hasStopped = true;

        // Each slice is 360 / piecesInRoulette degrees. With 6 pieces, z of 200.7 floors to 200,
        // and 200 / 60 = 3.33 floors to index 3. winnings needs an entry for every slice index.
        int winningIndex = Mathf.FloorToInt((Mathf.FloorToInt(transform.rotation.eulerAngles.z) / (360f / piecesInRoulette)));
        GameManager.Instance.scoreSystem.InstantTrick(winnings[winningIndex], "Bonus");

        if (rouletteStoppedFeedback != null)
        {
            rouletteStoppedFeedback();
        }
    }

    void FixedUpdate()
    {
        CalculateDrag();
        CalculateTickSoundAndAnimation();
        CalculateRouletteStop();
    }

    private void CalculateDrag()
    {
        // Drag is reset every step here, so the tick drag set in CalculateTickSoundAndAnimation
        // lasts only until the next step.
        if (rb2D.angularVelocity < minAngularVelocity)
        {
            rb2D.angularDrag = slowAngularDrag;
        }
        else
        {
            rb2D.angularDrag = fastAngularDrag;
        }
    }

    private void CalculateRouletteStop()
    {
        hasStoppedCooldown -= Time.fixedDeltaTime;

        if (rb2D.angularVelocity <= minVelocityToWin && !hasStopped && hasStoppedCooldown <= 0)
        {
            RouletteStopped();
        }
    }

    private void CalculateTickSoundAndAnimation()
    {
        if (hasStopped)
        {
            return;
        }

        // This slice counter is used only for ticks: a rounded angle divided by a rounded slice
        // width in integer division. For example, 125.4 degrees with 6 pieces gives 125 / 60 = 1.
        int currentRotation = Mathf.RoundToInt(transform.rotation.eulerAngles.z) / Mathf.RoundToInt(360f / piecesInRoulette);

        if (currentRotation != rotationLastTicked)
        {
            audioSource.Play();
            triangleAnimator.SetTrigger("Tick");
            rotationLastTicked = currentRotation;
            // Each slice crossing briefly adds heavy drag, which slows the wheel in steps.
            rb2D.angularDrag = tickAngularDrag;
        }
    }
}
