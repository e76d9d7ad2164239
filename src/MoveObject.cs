/*
 * Once the board comes within 35 units, slides the object at speed along the fixed direction from
 * its start point to endPoint, stopping within 4 units of endPoint.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    [SerializeField]
    public float speed = 1; 
    Vector3 startPoint;

    public Transform endPoint;    

    // Start is called before the first frame update
    void Start()
    {
        startPoint = transform.position;
    }

    private void FixedUpdate()
    {
        if (Vector3.Distance(GameManager.Instance.longBoardCTRL.transform.position, transform.position) < 35)
        {
            if (Vector3.Distance(transform.position, endPoint.position) > 4)
            {
                transform.Translate((endPoint.position - startPoint).normalized * speed * Time.deltaTime, Space.World);
            }
        }
    }

}
