/*
 * Does no work: its Start and Update bodies are empty.
 */
using UnityEngine;
using Syderex.CodeExtensions;

public class Garden_Items : MonoBehaviour {

	void Start() {
		
	}
	
	void Update() {
		
	}
}
