using UnityEngine;

/// <summary>
/// Marker component. PlayerController spots pickups by its presence.
/// </summary>
public class Wood : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
