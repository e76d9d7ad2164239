using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour
{
    [SerializeField]
    public float seconds = 1;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke looks the method up by name, so this string must match the method below.
        Invoke("DestroyObject", seconds);
    }


    void DestroyObject()
    {
        Destroy(gameObject);
    }

}
