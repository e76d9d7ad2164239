/*
 * Moves a board along its facing with one signed speed, bVelocity, which downhill tilt raises and
 * friction lowers. Update reads input, raycasts under both track points and computes the target
 * velocity vLerp. FixedUpdate then writes vLerp to the rigidbody and turns it with the stick, but
 * only while Update last found ground.
 */
using UnityEngine;

public class BoardMovement : MonoBehaviour
{
    [SerializeField]
    [Range(0,50)]
    public float maxSpeed = 10f;
    [SerializeField]
    public float acclMul = 25f;
    [SerializeField]
    public float wheelsDamping = 0.01f;
    [SerializeField]
    public float turnPower = 5f;

    public Rigidbody RB;

    Vector2 lStickInput = new Vector2();

    public Transform fTracksPoint;
    public Transform bTracksPoint;

    private bool grounded;
    public float bVelocity;
    private float tilt;
    private Vector3 frdNoY;
    private Vector3 vLerp;
    private float speed0to1;
    public AnimationCurve tractionCurve;
    public AnimationCurve slideCurve;

    float boardDirDot = 0f;

    bool goofy = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Update()
    {
        lStickInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));

        if (Physics.Raycast(fTracksPoint.position, Vector3.down, 0.3f) && Physics.Raycast(bTracksPoint.position, Vector3.down, 0.3f))
        {
            grounded = true;

            // Tilt is positive when the back point sits higher than the front. For example, 0.2
            // with acclMul 25 adds 5 per second.
            tilt = bTracksPoint.position.y - fTracksPoint.position.y;

            boardDirDot = Vector3.Dot(transform.forward, RB.velocity.normalized);

            // Tilt stops adding once the speed reaches maxSpeed, while the damping below still
            // applies.
            if (bVelocity > -maxSpeed && bVelocity < maxSpeed)
            {
                bVelocity += tilt * Time.deltaTime * acclMul;
            }

            bVelocity -= Mathf.Sign(bVelocity) * Time.deltaTime * wheelsDamping;
            bVelocity -= Mathf.Sign(bVelocity) * Time.deltaTime * (1 - tractionCurve.Evaluate(Mathf.Abs(boardDirDot))) * 0.0005f;

            // On entering or leaving goofy, the sign of bVelocity is inverted.
            if (Mathf.Sign(fTracksPoint.position.y - bTracksPoint.position.y) < 0 && goofy == false)
            {
                goofy = true;
                bVelocity *= -1;
            }
            else if (Mathf.Sign(fTracksPoint.position.y - bTracksPoint.position.y) > 0 && goofy == true)
            {
                goofy = false;
                bVelocity *= -1;
            }

            // Keeps the rigidbody's vertical speed so gravity still acts.
            frdNoY = new Vector3(transform.forward.x * bVelocity, RB.velocity.y, transform.forward.z * bVelocity);

            speed0to1 = Mathf.Abs(bVelocity) / maxSpeed;

            // A larger slideCurve value keeps more of the current velocity, so the board slides.
            // The 0.98 factor keeps at least 2% pull toward the facing when the curve stays within
            // 0 to 1.
            vLerp = Vector3.Lerp(frdNoY, RB.velocity, slideCurve.Evaluate(speed0to1) * 0.98f);
        }
        else
        {
            grounded = false;
        }
    }

    void FixedUpdate()
    {
        if (grounded)
        {
            RB.velocity = vLerp;
            RB.MoveRotation(Quaternion.LookRotation(transform.forward + transform.right * lStickInput.x * Time.fixedDeltaTime * turnPower));
        }
    }
}
