/*
 * Holds only a public url string, which can be set from the Inspector.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ImageDownlodToDisk : MonoBehaviour {

	public string url;
}
