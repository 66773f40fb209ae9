using UnityEngine;
using UnityEngine.UI;

public class MenuManger : MonoBehaviour
{         //dictates what the on click function does
    public string buttonDoes = "LoadLevel";     //default the button to loading the level

    /// <summary>
    /// A LevelProgression instance must already be registered in the scene.
    /// </summary>
    public void StartButton()
    {
        LevelProgression.instance.LoadLevel0();
    }

}
