/*
 * Each frame, sets the Solver's shared minimum squared spacing between two touches from the world
 * size of one screen pixel.
 */
using UnityEngine;

public class SolverSettings : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Camera cam = Camera.main;
        float y = cam.transform.position.y;
        Vector3 v1 = cam.ViewportToWorldPoint(new Vector3(0, 0, y));
        Vector3 v2 = cam.ViewportToWorldPoint(new Vector3(0, 1, y));
        float distance = (v1 - v2).sqrMagnitude;
        // Squared world height divided by squared pixel height gives the squared size of one
        // pixel; times 25 means five pixels.
        Solver.minimalSqrDistance = distance / (Screen.height * Screen.height) * 25;
	}
}
