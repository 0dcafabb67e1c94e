using UnityEngine;

public class CarDoor : MonoBehaviour
{
    public GameObject cardoorUI;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Needs CalculateSpeed on this object; panel shows below 0.5, hides at 0.5 or above.
        if (GetComponent<CalculateSpeed>().trainspeed < 0.5f)
        {
            cardoorUI.SetActive(true);
        } else
        {
            cardoorUI.SetActive(false);
        }
    }
}
