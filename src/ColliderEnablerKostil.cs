using UnityEngine;

/// <summary>
/// Switches the collider back on every frame, so anything that disables it lasts at most until the
/// next Update.
/// </summary>
public class ColliderEnablerKostil : MonoBehaviour {

    Collider _collider;

	// Use this for initialization
	void Start ()
    {
        _collider = GetComponent<Collider>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        _collider.enabled = true;
	}
}
