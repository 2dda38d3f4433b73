using UnityEngine;

/// <summary>
/// Marker component for pooled enemy cars; carries no behaviour of its own.
/// </summary>
public class EnemyCar : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
