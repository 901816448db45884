/*
 * Empty behaviour with no fields or messages, so adding it changes nothing.
 */
using UnityEngine;

[System.Serializable]
public class GunDropper : MonoBehaviour {
}
