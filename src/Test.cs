/*
 * Test rig for a wheeled body: the front wheels steer with the horizontal axis and the rear wheels
 * steer opposite, while a force pushes the body down the slope found by a downward raycast.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public Rigidbody RB;
    public WheelCollider FL;
    public WheelCollider FR;
    public WheelCollider BL;
    public WheelCollider BR;
    public float forwardForce = 500f;

    public float steerAmount = 10;
    // Start is called before the first frame update
    void Start()
    {

        RB.velocity = transform.forward * 5f;
    }

    Vector3 slopeDir;

    // Update is called once per frame
    void Update()
    {
        FL.steerAngle = Input.GetAxis("Horizontal") * steerAmount;
        FR.steerAngle = Input.GetAxis("Horizontal") * steerAmount;
        // Rear wheels use the negated angle, which tightens the turn radius.
        BL.steerAngle = Input.GetAxis("Horizontal") * -steerAmount;
        BR.steerAngle = Input.GetAxis("Horizontal") * -steerAmount;

        if (Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 2f))
        {
            // The normal crossed with up gives a horizontal vector across the slope. Negating it
            // and crossing with the normal gives the downhill direction along the surface. On flat
            // ground this is zero, and after a missed raycast the old value is kept.
            slopeDir = Vector3.Cross(-Vector3.Cross(hit.normal, Vector3.up), hit.normal).normalized;
        }

        Debug.DrawLine(transform.position, transform.position + slopeDir, Color.red);
    }

    private void FixedUpdate()
    {
        // The force is multiplied by fixedDeltaTime, so forwardForce 500 gives 10 per step at the
        // default 0.02 s step.
        RB.AddForce(slopeDir * Time.fixedDeltaTime * forwardForce);
    }
}
