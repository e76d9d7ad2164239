/*
 * Drives the longboard and publishes the values other scripts read: grounded, speed0to1, dirDot,
 * dirDotABS, driftVal and doOneEighty. Update reads mouse or stick input, raycasts under the track
 * points to decide grounded, plays wheel and dust particles, and awards tricks and mission
 * progress through GameManager. FixedUpdate then acts on what Update left: grip toward the facing,
 * tilt acceleration, drift boost, speed bleed, steering or a 180 spin, air torque and pushing.
 */
using UnityEngine;
using XInputDotNetPure;

public class LongBoardControls : MonoBehaviour
{
    [SerializeField]
    [Range(0, 40)]
    public float accelMul = 20f;
    /// <summary>
    /// Divisor for speed0to1, and the speed above which tilt stops accelerating unless the stick is
    /// pushed forward past 0.6.
    /// </summary>
    [SerializeField]
    [Range(0, 30)]
    public float topSpeed = 30;
    /// <summary>
    /// Above this speed, each physics step removes a fixedDeltaTime fraction of the velocity.
    /// </summary>
    [SerializeField]
    [Range(0, 50)]
    public float maxSpeed = 50;
    [SerializeField]
    [Range(0, 50)]
    public float turnPower = 20;
    [SerializeField]
    [Range(0, 50)]
    public float turnSlidePower = 20;
    [SerializeField]
    [Range(0, 100)]
    public float turnAirPower = 60;

    public bool rumbleEnabled = true;
    [Range(0, 1)]
    public float driftRumbleValue = 0.3f;

    [SerializeField]
    [Range(0, 100)]
    public float driftBoostAmount = 30;

    /// <summary>
    /// Re-armed only once the stick rises above -0.2 and the spin has ended, so a held stick starts
    /// just one 180.
    /// </summary>
    bool canOneEighty = true;
    [SerializeField]
    public float oneEightyRotationSpeed = 240;

    public Rigidbody RB;

    Vector2 lStickInput;

    [HideInInspector]
    public Vector2 lStickInputLerped;

    public Transform fTracksPoint;
    public Transform bTracksPoint;


    bool unlockSpeedLimit = false;
    bool pushQueued = false;

    [HideInInspector]
    public bool grounded;
    float currentTurnPower;

    /// <summary>
    /// While grounded, this is the velocity projected onto the board's facing; while airborne, it
    /// is the whole velocity.
    /// </summary>
    Vector3 fVelosity;
    /// <summary>
    /// slideVal is the resting grip level that LslideVal eases back to. LslideVal is the blend used
    /// in FixedUpdate, where 0 snaps to the facing and 1 keeps the current velocity.
    /// </summary>
    float slideVal = 0;
    float LslideVal;
    float tiltVal = 0;

    /// <summary>
    /// 1 when rolling nose-first, -1 when rolling tail-first, and near 0 when sideways.
    /// </summary>
    [HideInInspector]
    public float dirDot;
    [HideInInspector]
    public float dirDotABS;

    [HideInInspector]
    public float speed0to1;

    public AnimationCurve tractionCurve;

    public ParticleSystem slideDustPS;

    public Animator anim;

    [HideInInspector]
    public float steerDir;
    [HideInInspector]
    public float driftVal;

    [HideInInspector]
    public bool drifting;

    /// <summary>
    /// Shared by the Drift and Air tricks, so only one of them is open at a time.
    /// </summary>
    bool gainingPoints = false;
    /// <summary>
    /// Latched after a close call until neither side ray hits, so one pass scores once.
    /// </summary>
    bool closeCall = false;

    bool airTime = false;
    bool overEdge = false;

    public Transform frontEdgeDetect;
    public Transform backEdgeDetect;

    /// <summary>
    /// Signed yaw in degrees, accumulated while airborne and read on landing.
    /// </summary>
    float airRotDegCounter = 0f;

    public bool doOneEighty = false;
    /// <summary>
    /// Holds ridingFakie as it was when the 180 began; the spin runs only while ridingFakie still
    /// equals it.
    /// </summary>
    bool oneEightyStartGoofy = false;
    bool ridingFakie = false;

    float startOneEightyDir;

    public ParticleSystem FR_wheel_PS;
    public ParticleSystem BR_wheel_PS;
    public ParticleSystem FL_wheel_PS;
    public ParticleSystem BL_wheel_PS;

    public bool TakingInput = true;

    void Start()
    {
        RB.centerOfMass -= Vector3.up * 0.5f;
        currentTurnPower = turnPower;

        slideVal = 0.4f;

        // Starts rolling at 5 units per second along the facing.
        RB.velocity = transform.forward * 5;
    }

    private void SetRumble(float value)
    {
        if (!rumbleEnabled)
        {
            return;
        }

        float horizontalAxis = Input.GetAxisRaw("Horizontal");
        // Splits the strength between the two motors by the stick. Value 0.3 at axis 0 gives 0.15
        // each; at axis 1 it gives 0.3 and 0.
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, value * (0.5f + horizontalAxis / 2), value * (0.5f + -horizontalAxis / 2));
    }

    void Update()
    {
        if (TakingInput)
        {
            if (Input.GetMouseButton(0))
            {
                // Only x is set from the mouse. The middle of the screen maps to 0, reaching -1
                // and 1 at one sixth and five sixths of the width.
                lStickInput.x = Mathf.Clamp(Input.mousePosition.x / Screen.width * 3f - 1.5f, -1f, 1f);
            }
            else
            {
                lStickInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            }
        }
        else
        {
            lStickInput = Vector2.zero;
        }

        // Kept for the next physics step, so a tap is neither missed nor applied twice. While time
        // is stopped, Push belongs to photo mode.
        if (Input.GetButtonDown("Push") && Time.timeScale > 0)
        {
            pushQueued = true;
        }

        if (lStickInput.y > 0.6f)
        {
            unlockSpeedLimit = true;
        }
        else
        {
            unlockSpeedLimit = false;
        }

        // A hard pull back while grounded starts a 180, spinning toward the stick's side, or in
        // the positive direction when the stick is centred.
        if (lStickInput.y < -0.8f && !doOneEighty && canOneEighty && grounded && !GameManager.Instance.isPaused)
        {
            oneEightyStartGoofy = ridingFakie;

            if (lStickInput.x != 0)
            {
                startOneEightyDir = Mathf.Sign(lStickInput.x);
            }
            else
            {
                startOneEightyDir = 1;
            }

            doOneEighty = true;
            canOneEighty = false;
        }
        
        if (!canOneEighty)
        {
            if(lStickInput.y > -0.2f && !doOneEighty)
            {
                canOneEighty = true;
            }
        }
        
        lStickInputLerped = Vector2.Lerp(lStickInputLerped, lStickInput, Time.deltaTime * 20);

        // Operator precedence makes this the Drift button alone, or the mouse held with x beyond
        // 0.95. LslideVal is set to 0.975 on each such frame.
        if (Input.GetButton("Drift") || (Input.GetMouseButton(0)) && Mathf.Abs(lStickInput.x) > 0.95f)
        {
            LslideVal = 0.975f;
            currentTurnPower = turnSlidePower;
            drifting = true;
        }
        if (Input.GetButtonUp("Drift") || Input.GetMouseButtonUp(0))
        {
            currentTurnPower = turnPower;
            drifting = false;
        }

        // Switching needs alignment past 0.98 either way, so small wobbles near sideways don't
        // flip ridingFakie.
        if (dirDot > 0.98f && ridingFakie)
        {
            ridingFakie = false;
        }
        else if (dirDot < -0.98f && !ridingFakie)
        {
            ridingFakie = true;
        }

        // For example, 15 units per second with topSpeed 30 gives 0.5; the value exceeds 1 once
        // the speed limit is unlocked.
        speed0to1 = RB.velocity.magnitude / topSpeed;
        dirDot = Vector3.Dot(transform.forward, RB.velocity.normalized);
        dirDotABS = Mathf.Abs(dirDot);
        driftVal = Vector3.Dot(transform.right, RB.velocity.normalized);
        steerDir = lStickInputLerped.x * Mathf.Sign(dirDot);

        // Steer input minus sideways slip, clamped. Beyond 0.9 either way, the wheel particles on
        // that side run.
        float realSteerDir = Mathf.Clamp(lStickInputLerped.x * Mathf.Sign(dirDot) - driftVal, -1f, 1f);

        if (speed0to1 > 0.1)
        {
            anim.SetFloat("Steer", realSteerDir);
        }

        if (realSteerDir > 0.9f && grounded)
        {
            if (FR_wheel_PS.isStopped)
            {
                FR_wheel_PS.Play();
            }
            if (BR_wheel_PS.isStopped)
            {
                BR_wheel_PS.Play();
            }
        }
        else
        {
            if (FR_wheel_PS.isPlaying)
            {
                FR_wheel_PS.Stop();
            }
            if (BR_wheel_PS.isPlaying)
            {
                BR_wheel_PS.Stop();
            }
        }

        if (realSteerDir < -0.9f && grounded)
        {
            if (FL_wheel_PS.isStopped)
            {
                FL_wheel_PS.Play();
            }
            if (BL_wheel_PS.isStopped)
            {
                BL_wheel_PS.Play();
            }
        }
        else
        {
            if (FL_wheel_PS.isPlaying)
            {
                FL_wheel_PS.Stop();
            }
            if (BL_wheel_PS.isPlaying)
            {
                BL_wheel_PS.Stop();
            }
        }

        // Eases back toward slideVal faster when the board is aligned and when it is slow, as
        // weighted by tractionCurve.
        LslideVal = Mathf.Lerp(LslideVal, slideVal, Time.deltaTime * (tractionCurve.Evaluate(dirDotABS) * 0.5f + tractionCurve.Evaluate(1 - speed0to1) * 0.2f));

        // Grounded needs ground within 0.5 units under both track points along the board's down.
        if (Physics.Raycast(fTracksPoint.position, -transform.up, 0.5f) && Physics.Raycast(bTracksPoint.position, -transform.up, 0.5f))
        {
            if (!grounded)
            {
                // Landing scores the spin by size, ignoring direction. For example, 370 degrees
                // counts as an Air 360; the counter resets either way.
                if (Mathf.Abs(airRotDegCounter) > 700)
                {
                    GameManager.Instance.scoreSystem.InstantTrick(2000, "Air 720");
                }
                else if (Mathf.Abs(airRotDegCounter) > 340)
                {
                    GameManager.Instance.scoreSystem.InstantTrick(800, "Air 360");
                    GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.ThreeFiddy, 1);
                }
                else if (Mathf.Abs(airRotDegCounter) > 160)
                {
                    GameManager.Instance.scoreSystem.InstantTrick(300, "Air 180");
                    GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.OneEighty, 1);
                }

                airRotDegCounter = 0;
            }

            grounded = true;

            fVelosity = Vector3.Project(RB.velocity, transform.forward);

            tiltVal = (bTracksPoint.position.y - fTracksPoint.position.y);

            if (dirDotABS < 0.9f)
            {
                slideDustPS.Play();
            }
            else
            {
                slideDustPS.Stop();
            }
        }
        else
        {
            tiltVal = 0;
            grounded = false;
            slideDustPS.Stop();
            fVelosity = RB.velocity;
            // A near-full slide while airborne means grip returns gradually after landing, through
            // the easing above.
            LslideVal = 0.98f;
            RB.angularDrag = 5;
            airRotDegCounter += RB.angularVelocity.y * Mathf.Rad2Deg * Time.deltaTime;
        }

        // Both sides within 2.1 units is a Tight Squeeze. hit then holds the left-side ray, whose
        // tag is the one checked.
        if (Physics.Raycast(transform.position + transform.up * 0.5f, transform.right, out RaycastHit hit, 2.1f) && Physics.Raycast(transform.position + transform.up * 0.5f, -transform.right, out hit, 2.1f))
        {
            if (speed0to1 > 0.6f && !closeCall)
            {
                if (hit.collider.tag != "Road")
                {
                    closeCall = true;
                    if (TakingInput)
                    {
                        // At speed0to1 0.75 this awards 700.
                        GameManager.Instance.scoreSystem.InstantTrick(400 + (400 * speed0to1), "Tight Squeeze");
                        GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.TightSqueezeCount, 1);
                    }
                }
            }
        }
        else if (Physics.Raycast(transform.position + transform.up * 0.5f - transform.forward * 0.4f * Mathf.Sign(dirDot), transform.right, out hit, 1.2f) || Physics.Raycast(transform.position + transform.up * 0.5f - transform.forward * 0.4f * Mathf.Sign(dirDot), -transform.right, out hit, 1.2f))
        {
            // Otherwise, either side within 1.2 units of a point 0.4 behind the centre, relative
            // to the direction of travel, is a Near Miss.
            if (speed0to1 > 0.6f && !closeCall)
            {
                if (hit.collider.tag != "Road")
                {
                    closeCall = true;
                    if (TakingInput)
                    {
                        GameManager.Instance.scoreSystem.InstantTrick(100 + (400 * speed0to1), "Near Miss");
                        GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.NearMissCount, 1);
                    }
                }
            }
        }
        else
        {
            closeCall = false;
        }

        if (grounded)
        {
            // Drift scores only while grounded, sliding at least about 26 degrees off the facing
            // and above 0.6 of top speed.
            if(dirDotABS < 0.9f && speed0to1 > 0.6f)
            {
                if (!gainingPoints)
                {
                    GameManager.Instance.scoreSystem.StartTrick("Drift");
                    gainingPoints = true;
                    SetRumble(driftRumbleValue);
                }
            }
            else
            {
                if (gainingPoints)
                {
                    GameManager.Instance.scoreSystem.EndTrick(false);
                    gainingPoints = false;
                    SetRumble(0f);
                }
            }
        }

        // Air begins when neither track point finds ground within 0.6 units, slightly farther than
        // the grounded check, and only if no trick is open.
        if (!Physics.Raycast(fTracksPoint.position, -transform.up, 0.6f) && !Physics.Raycast(bTracksPoint.position, -transform.up, 0.6f))
        {
            if (!gainingPoints && !airTime)
            {
                GameManager.Instance.scoreSystem.StartTrick("Air");
                gainingPoints = true;
                airTime = true;
            }
        }
        else
        {
            if (airTime)
            {
                airTime = false;

                if (gainingPoints)
                {
                    GameManager.Instance.scoreSystem.EndTrick(false);
                    gainingPoints = false;
                }
            }
        }

        if (grounded)
        {
            // One edge detector over ground and the other over nothing within 10 units marks
            // riding over an edge at speed.
            if(Physics.Raycast(backEdgeDetect.position, Vector3.down, 10) && !Physics.Raycast(frontEdgeDetect.position, Vector3.down, 10) && speed0to1 > 0.6f && !overEdge)
            {
                overEdge = true;
            }
            else if(!Physics.Raycast(backEdgeDetect.position, Vector3.down, 10) && Physics.Raycast(frontEdgeDetect.position, Vector3.down, 10) && speed0to1 > 0.6f && !overEdge)
            {
                overEdge = true;
            }
            else
            {
                if (overEdge)
                {
                    // The trick is awarded when both detectors find ground again, at any speed.
                    if (Physics.Raycast(backEdgeDetect.position, Vector3.down, 10) && Physics.Raycast(frontEdgeDetect.position, Vector3.down, 10)) 
                    {
                        if (TakingInput)
                        {
                            GameManager.Instance.scoreSystem.InstantTrick(200 + (400 * speed0to1), "Edge Lord");
                            GameManager.Instance.missionManagerHUD.UpdateMissionProgress(MissionType.EdgeLordCount, 1);
                        }
                        overEdge = false;
                    }
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (grounded)
        {
            // The Lerp keeps an LslideVal share of the sideways part: at 0.4, 60% of the sideways
            // velocity is removed this step.
            RB.velocity = Vector3.Lerp(new Vector3(fVelosity.x, RB.velocity.y, fVelosity.z), RB.velocity, LslideVal);

            if (RB.velocity.magnitude < topSpeed || unlockSpeedLimit)
            {
                // Nose-down tilt accelerates and nose-up tilt brakes. For example, tilt 0.1 with
                // accelMul 20 gives 2 units per second squared.
                RB.AddForce(transform.forward * tiltVal * accelMul, ForceMode.Acceleration);
            }

            // Boost applies only during partial slides. At 45 degrees the multiplier is about 0.5,
            // so driftBoostAmount 30 adds about 15 units per second each second along the
            // direction of travel.
            if (dirDotABS > 0.4f && dirDotABS < 0.9f)
            {
                float multiplier = Mathf.Abs(driftVal) * dirDotABS;
                RB.velocity += transform.forward * driftBoostAmount * Time.deltaTime * Mathf.Sign(dirDot) * multiplier;
            }

            if(RB.velocity.magnitude > maxSpeed)
            {
                RB.velocity -= RB.velocity * Time.fixedDeltaTime;
            }

            if (!doOneEighty)
            {
                // Turn rate is full from 0.5 units per second upward and half when stopped.
                transform.Rotate(Vector3.up, currentTurnPower * Time.fixedDeltaTime * lStickInputLerped.x * Mathf.Clamp01(RB.velocity.magnitude + 0.5f));
            }
            else
            {
                if (oneEightyStartGoofy == ridingFakie)
                {
                    DoAoneEighty();
                }
                else
                {
                    doOneEighty = false;
                }
            }
        }
        else
        {
            // In the air the stick applies torque instead, and any 180 is cancelled.
            RB.AddRelativeTorque(Vector3.up * lStickInputLerped.x * turnAirPower, ForceMode.Acceleration);
            doOneEighty = false;
        }

        // Pushes only below half top speed. The request is cleared every step, so a push made at
        // higher speed is dropped.
        if (pushQueued && speed0to1 < 0.5f)
        {
            RB.velocity += transform.forward * 3;
        }
        pushQueued = false;

        // When nearly stopped with the nose down, the board is set to 3 units per second along its
        // facing, tail-first when rolling backwards.
        if (speed0to1 < 0.1f && tiltVal > 0.1f)
        {
            RB.velocity = transform.forward * 3 * Mathf.Sign(dirDot);
        }
    }

    void DoAoneEighty()
    {
        // A near-full slide keeps momentum while the board turns at oneEightyRotationSpeed degrees
        // per second in the chosen direction.
        LslideVal = 0.99f;
        transform.Rotate(Vector3.up, oneEightyRotationSpeed * Time.fixedDeltaTime * Mathf.Clamp01(RB.velocity.magnitude + 0.5f) * startOneEightyDir);
    }
}
