/*
 * Holds a public string list that Unity serializes and shows in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReflectionTester : MonoBehaviour {
	public List<string> writer = new List<string>();
}
