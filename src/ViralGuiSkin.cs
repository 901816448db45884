using UnityEngine;

[System.Serializable]
public class ViralGuiSkin : MonoBehaviour {
	
	/// <summary>
	/// Static, so every weapon shares it; setting it changes all HUDs.
	/// </summary>
	public static UnityEngine.GUISkin globalSkin; //Skin of the Weapon HUD, null draws the Default
}
