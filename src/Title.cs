using UnityEngine;
using UnityEngine.SceneManagement;  // シーン遷移用

public class Title : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Either player's action button starts "SampleScene".
        if (Input.GetButtonDown("Action1") || Input.GetButtonDown("Action2"))	
        {
            SceneManager.LoadScene("SampleScene");
        }
    }
}
