/*
 * Each ChangeColors call hides the active PostPro object and shows the next, wrapping to the
 * first.
 */
using UnityEngine;

public class ColorSchemeChanger : MonoBehaviour
{
    public GameObject[] PostPro;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void ChangeColors()
    {
        for (int x = 0; x < PostPro.Length; x++)
        {
            if (PostPro[x].activeSelf)
            {
                PostPro[x].SetActive(false);
                // The loop's own increment then skips past the object just shown, so one call
                // advances only once.
                x++;
                if (x>= PostPro.Length)
                {
                    x = 0;
                }
                PostPro[x].SetActive(true);
            }
        }
    }
}
