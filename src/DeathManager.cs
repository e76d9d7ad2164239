/*
 * Ends the run once: either after more than a second with no ground within 50 units below both
 * track points, or on hitting anything not tagged Road above 0.4 of top speed.
 */
using UnityEngine;

public class DeathManager : MonoBehaviour
{
    [SerializeField]
    public LongBoardControls LBC;

    public GameObject raccoon;

    float fallCounter = 0;
    float fallCountDownTime = 1.0f;

    bool PlayerDied = false;

    // Update is called once per frame
    void Update()
    {
        if (Physics.Raycast(LBC.fTracksPoint.position, -transform.up, 50) || Physics.Raycast(LBC.bTracksPoint.position, -transform.up, 50))
        {
            // Ground under either point resets the fall timer.
            if (fallCounter != 0)
            {
                fallCounter = 0;
            }
        }
        else//No ground
        {
            fallCounter += Time.deltaTime;

            if (fallCounter > fallCountDownTime)//death time
            {
                Death();
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag != "Road" && LBC.speed0to1 > 0.4f)
        {
            Death();
        }
    }

    void Death()
    {
        if (!PlayerDied)
        {
            // The flag makes later falls or collisions do nothing.
            PlayerDied = true;
            LBC.TakingInput = false;
            // The raccoon is detached and given its own rigidbody carrying the board's velocity,
            // while the board bounces back at half speed and is kicked upward at its back.
            raccoon.transform.parent = null;
            raccoon.AddComponent<Rigidbody>();
            raccoon.GetComponent<Rigidbody>().velocity = LBC.RB.velocity;
            LBC.RB.velocity = -LBC.RB.velocity * 0.5f;
            LBC.RB.AddForceAtPosition(transform.up * 300, LBC.bTracksPoint.position, ForceMode.Impulse);
            XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0, 0);
            GameManager.Instance.camRig.PlayerDied = true;
            GameManager.Instance.scoreSystem.MuteScores(true);
            GameManager.Instance.resultsMenu.OpenMenu();
            AudioService.Instance.PlayerDied();
        }
    }
}
