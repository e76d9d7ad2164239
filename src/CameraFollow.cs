/*
 * Chases and aims a camera at the board held by GameManager. Update builds a target position
 * behind the board's velocity, adding right-stick offset, speed-scaled noise and a turning lean,
 * then aims at a point above the board and widens the field of view with speed. FixedUpdate eases
 * the camera toward that target. Once PlayerDied is set, both aiming and movement stop.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public Camera Cam;

    [SerializeField]
    public float distance = 3;
    [SerializeField]
    public float height = 1;

    [SerializeField]
    public Vector2 noiseAMP = new Vector2(0.6f, 0.3f);
    [SerializeField]
    public float noiseFreq = 10;
    [SerializeField]
    public float lookAtTurnAmount = 2;

    private float fovDist;

    private Vector3 posLerp;
    private Vector3 targetPos;

    private Vector2 lStickInputLerped;

    Vector3 camNoise = Vector3.zero;
    float turnTilt = 0f;
    float turnTiltLerped = 0f;

    public AnimationCurve noiseCRV;

    Vector3 camLookAtPos;

    float steerDirLerp = 0f;

    float lookAtTurnCurrent = 0f;
    float lookAtTurnLerp = 0f;

    public bool PlayerDied = false;

    void Start()
    {
        lookAtTurnCurrent = lookAtTurnAmount;
    }

    void Update()
    {
        // The right-stick offset is eased at 5 per second, so it drifts back when the stick is
        // released.
        lStickInputLerped = Vector2.Lerp(lStickInputLerped, new Vector2(Input.GetAxisRaw("r_Horizontal"), Input.GetAxisRaw("r_Vertical")), Time.deltaTime * 5);

        // The lean comes from how far the board faces across the camera's right, flipped when
        // riding backwards. It is scaled by alignment and by speed, reaching full weight at half
        // top speed.
        turnTilt = Vector3.Dot((transform.right * Mathf.Sign(GameManager.Instance.longBoardCTRL.dirDot)), GameManager.Instance.longBoardCTRL.transform.forward) * GameManager.Instance.longBoardCTRL.dirDotABS * Mathf.Clamp01(GameManager.Instance.longBoardCTRL.speed0to1 * 2);
        turnTiltLerped = Mathf.Lerp(turnTiltLerped, turnTilt, Time.deltaTime * 1);

        // The camera closes in with speed: a distance of 3 becomes 2 at top speed.
        fovDist = distance - GameManager.Instance.longBoardCTRL.speed0to1 * 1;

        if (GameManager.Instance.longBoardCTRL.doOneEighty || !GameManager.Instance.longBoardCTRL.grounded)
        {
            lookAtTurnCurrent = 0;
        }
        else
        {
            lookAtTurnCurrent = lookAtTurnAmount;
        }

        lookAtTurnLerp = Mathf.Lerp(lookAtTurnLerp, lookAtTurnCurrent, Time.deltaTime * 5);

        // Subtracting 0.5 from the Perlin samples centres the shake near zero; noiseCRV at the
        // current speed sets its strength.
        camNoise = new Vector3((Mathf.PerlinNoise(Time.time * noiseFreq, 5) - 0.5f) * noiseAMP.x, (Mathf.PerlinNoise(2.5f, Time.time * noiseFreq) - 0.5f) * noiseAMP.y, 0) * noiseCRV.Evaluate(GameManager.Instance.longBoardCTRL.speed0to1);

        // Below 3 units per second, targetPos keeps its last value, so the camera holds position
        // rather than trailing a near-zero velocity.
        if (GameManager.Instance.longBoardCTRL.RB.velocity.magnitude > 3)
        {
            targetPos = GameManager.Instance.longBoardCTRL.transform.position - ((GameManager.Instance.longBoardCTRL.RB.velocity.normalized) * fovDist) + Vector3.up * height;
            targetPos += Vector3.up * lStickInputLerped.y + -transform.right * lStickInputLerped.x * 2;
            targetPos += transform.right * camNoise.x + transform.up * camNoise.y;
            targetPos += transform.right * -turnTiltLerped * 6;
        }

        if (!PlayerDied)
        {
            steerDirLerp = Mathf.Lerp(steerDirLerp, -GameManager.Instance.longBoardCTRL.driftVal * Mathf.Sign(GameManager.Instance.longBoardCTRL.dirDot), Time.deltaTime * 2);

            camLookAtPos = GameManager.Instance.longBoardCTRL.transform.position + Vector3.up * 1.5f + transform.right * lookAtTurnLerp * steerDirLerp * GameManager.Instance.longBoardCTRL.dirDotABS * GameManager.Instance.longBoardCTRL.speed0to1;

            transform.LookAt(camLookAtPos);

            // Field of view runs from 70 at rest to 100 at top speed.
            Cam.fieldOfView = 70 + GameManager.Instance.longBoardCTRL.speed0to1 * 30;
        }
    }
    private void FixedUpdate()
    {
        if (!PlayerDied)
        { 
            posLerp = Vector3.Lerp(posLerp, targetPos, Time.fixedDeltaTime * 10);

            transform.position = posLerp;
        }
    }

    public void FastWiggle()
    {
    }
}
