using UnityEngine;

public class FollowPosition : MonoBehaviour
{
    public Transform thing;

    Vector3 offset;
    void Start()
    {
        // The offset is captured once. Only position is followed; rotation of thing is ignored.
        offset = transform.position - thing.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = thing.position + offset;
    }
}
