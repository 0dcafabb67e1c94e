using UnityEngine;
using UnityEngine.UI;

public class TestScript : MonoBehaviour
{
    public GameObject car;
    public Button intputt;
   
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Public with no parameters, so a Button's OnClick can call it; it only logs.
    /// </summary>
    public void Getint()
    {

        Debug.Log("race");

        Debug.Log("I am here in c#");

    }
   

}
