using UnityEngine;

public class NotesDisplay : MonoBehaviour {

    TextAsset patchNotes;

	// Use this for initialization
	void Start () {
        string me = Application.version.ToString();
        me = me.Substring(0, 3);
        patchNotes = Resources.Load(me, typeof(TextAsset)) as TextAsset;
        GetComponent<UnityEngine.UI.Text>().text = patchNotes.ToString();
	}
}
