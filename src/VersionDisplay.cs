/*
 * Shows the application version in this object's UI Text on start.
 */
using UnityEngine;

public class VersionDisplay : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<UnityEngine.UI.Text>().text = string.Format("Version: {0}", Application.version);
	}
}
