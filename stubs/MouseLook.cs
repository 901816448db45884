// Stand-in for Unity's standard mouse-look script on the MainCamera: only the pitch that the gun's
// recoil reads and writes.
using UnityEngine;

public class MouseLook : MonoBehaviour {
	public float rotationY;
}
