using UnityEngine;

[System.Serializable]
public class GunPoser : MonoBehaviour {
	
	public UnityEngine.Vector3[] poses = new UnityEngine.Vector3[0]; //Local Position of each Pose
	public float poseRate = 5f; //Speed of moving to a Pose
	[UnityEngine.HideInInspector]
	public bool reloading = false; //Set while the Scripted Reload moves the Weapon
	
	private int pose;
	
	public void Activate (int pose) {
		this.pose = pose;
	}
	
	public void Update () {
		// No move during a scripted reload, or while the pose is past the array, as with no poses.
		if(reloading || pose >= poses.Length)
			return;
		
		UnityEngine.Vector3 pos = transform.localPosition;
		// Each frame closes deltaTime*poseRate of the gap: 5/60 at 60 fps.
		pos.x = UnityEngine.Mathf.Lerp(pos.x, poses[pose].x, UnityEngine.Time.deltaTime*poseRate);
		pos.y = UnityEngine.Mathf.Lerp(pos.y, poses[pose].y, UnityEngine.Time.deltaTime*poseRate);
		pos.z = UnityEngine.Mathf.Lerp(pos.z, poses[pose].z, UnityEngine.Time.deltaTime*poseRate);
		transform.localPosition = pos;
	}
}
