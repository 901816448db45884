using UnityEngine;

[System.Serializable]
public class RayCrossHair : MonoBehaviour {
	
	/// <summary>
	/// Only stored here; nothing in this class clears it.
	/// </summary>
	public bool shooting = false; //Set by the Gun while its Recoil climbs
}
