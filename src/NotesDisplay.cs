using UnityEngine;

public class NotesDisplay : MonoBehaviour {

    TextAsset patchNotes;

	// Use this for initialization
	void Start () {
        string version = Application.version;
        // The notes are named by the version's first two parts, e.g. 1.10 for 1.10.2.
        int end = version.IndexOf('.', version.IndexOf('.') + 1);
        version = end < 0 ? version : version.Substring(0, end);
        patchNotes = Resources.Load(version, typeof(TextAsset)) as TextAsset;
        GetComponent<UnityEngine.UI.Text>().text = patchNotes.ToString();
	}
}
