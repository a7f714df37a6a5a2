using UnityEngine;

public class Tamhum_BgScroll : MonoBehaviour {

	public Vector3 speed;
	private Vector3 postion;
	// Use this for initialization
	void Start () {
		postion = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate(speed);
		// When x passes -375 the background jumps back to its start, which makes the loop.
		if(transform.localPosition.x <= -375.0f)
		{
			transform.localPosition = postion;
		}
	}
}
