/*
 * A MonoBehaviour component whose Start and Update callbacks contain no code.
 */
using UnityEngine;

public class DrawUnitSquare : MonoBehaviour {

    void Start () {

    }
    
    void Update () {
    
    }
}
