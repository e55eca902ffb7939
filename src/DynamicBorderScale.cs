/*
 * At Start, sets the static factor shared by every BorderScale.
 */
using UnityEngine;

public class DynamicBorderScale : MonoBehaviour {
	public float factor = 100;

	void Start () {
		BorderScale.factor = factor;
	}
}
