/*
 * While time is stopped, Push toggles photo mode and Camera cycles through the cameraAngle
 * objects; leaving photo mode turns them all off.
 */
using UnityEngine;

public class ChangeCameraAngle : MonoBehaviour
{
    [SerializeField]
    public GameObject[] cameraAngle;

    bool PhotoModeOn;

    int camIndex = 0;

    void Start()
    {
        
    }

    void Update()
    {
        // Push is read here only while paused, and LongBoardControls ignores it then.
        if (Time.timeScale == 0)
        {
            if (Input.GetButtonDown("Push"))
            {
                PhotoModeOn = !PhotoModeOn;

                if (PhotoModeOn)
                {
                    GameManager.Instance.pauseMenu.HideGeneralCanvas(false);
                }
                else
                {
                    GameManager.Instance.pauseMenu.HideGeneralCanvas(true);

                    foreach (GameObject GO in cameraAngle)
                    {
                        GO.SetActive(false);
                    }
                }
            }

            if (PhotoModeOn && Input.GetButtonDown("Camera"))
            {
                ChangeCamera();
            }
        }
    }

    public void ChangeCamera()
    {
        foreach (GameObject GO in cameraAngle)
        {
            GO.SetActive(false);
        }

        if (camIndex > -1)
        {
            cameraAngle[camIndex].SetActive(true);
        }

        // With three angles, successive calls show 0, 1, 2, then none at index -1, then 0 again.
        // camIndex persists between photo sessions.
        camIndex++;

        if (camIndex > cameraAngle.Length - 1)
        {
            camIndex = -1;
        }
    }
}
