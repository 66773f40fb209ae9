using UnityEngine;

public class NotesDisplay : MonoBehaviour {

    TextAsset patchNotes;

	// Use this for initialization
	void Start () {
        string me = Application.version.ToString();
        // The notes are named by the version's first two parts, e.g. 1.10 for 1.10.2.
        int end = me.IndexOf('.', me.IndexOf('.') + 1);
        me = end < 0 ? me : me.Substring(0, end);
        patchNotes = Resources.Load(me, typeof(TextAsset)) as TextAsset;
        GetComponent<UnityEngine.UI.Text>().text = patchNotes.ToString();
	}
}
