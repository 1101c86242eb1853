/*
 * Pins this object each frame to a screen anchor of cam. It converts a screen point at depth 5
 * into world space and copies only the result's X, then Y, so Z is unchanged.
 */
using UnityEngine;

public enum horizontalAnchors{
	Left,
	Center,
	Right
}

public enum verticalAnchors{
	Top,
	Center,
	Bottom
}

[System.Serializable]
public class UI_positioning : MonoBehaviour {

	public Camera cam;
	public horizontalAnchors horizontalAnchor = horizontalAnchors.Left;
	public verticalAnchors verticalAnchor = verticalAnchors.Top;
	
	public float horizontalOffset;
	public float verticalOffset;
	
	private Vector3 worldPos;
	
	void Start () {
		worldPos = new Vector3();
	}
	
	void Update () {
	
		
		switch(horizontalAnchor){
			case (horizontalAnchors.Left):
				worldPos = cam.ScreenToWorldPoint(new Vector3(horizontalOffset, 0, 5));
				break;
			case (horizontalAnchors.Center):
				// pixelWidth is an int, so halving truncates: 801 gives 400 before
				// horizontalOffset is added.
				worldPos = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth/2 + horizontalOffset, 0, 5));
				break;
			case (horizontalAnchors.Right):
				worldPos = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth + horizontalOffset, 0, 5));
				break;
			default:
				break;
		}
		Vector3 position = transform.position;
		position.x = worldPos.x;
		transform.position = position;
		
		
		
		switch(verticalAnchor){
			case (verticalAnchors.Top):
				// Vertical offsets are in pixels and move the object down from its anchor:
				// pixelHeight 600 with verticalOffset 20 at Top uses screen Y 580.
				worldPos = cam.ScreenToWorldPoint(new Vector3(0, cam.pixelHeight - verticalOffset, 5));
				break;
			case (verticalAnchors.Center):
				worldPos = cam.ScreenToWorldPoint(new Vector3(0, cam.pixelHeight - cam.pixelHeight/2 - verticalOffset, 5));
				break;
			case (verticalAnchors.Bottom):
				worldPos = cam.ScreenToWorldPoint(new Vector3(0, -verticalOffset, 5));
				break;
			default:
				break;
		}
		position = transform.position;
		position.y = worldPos.y;
		transform.position = position;
	}
}
