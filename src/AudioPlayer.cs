using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The last AudioPlayer to wake replaces any earlier one.
    /// </summary>
    public static AudioPlayer instance;

    /// <summary>
    /// The volumes are static, so they carry across scenes and every AudioPlayer.
    /// </summary>
    private static float musicVolume = 1;
    private static float ambientVolume = 1;
    private static float effectVolume = 1;

    private bool fadingMusic;
    private bool fadingAmbient;
    private Coroutine musicFade;
    private Coroutine ambientFade;

    [Tooltip("This should be assigned to the music AudioSource. It should be set to loop, and have the music set as it's clip.")]
    public AudioSource music;

    [Tooltip("This should be assigned to the ambient AudioSource. It should be set to loop (if there is 1 set sound), and have the music set as it's clip.")]
    public AudioSource ambient;

    [Tooltip("This should be assigned to the SFX AudioSource. It should be set to not loop, and have no clip assigned.")]
    public AudioSource[] effects;
    private int effect;

    [System.Serializable]
	public class AudioContainer{
        [Tooltip("The name that needs to be called to play this sound effect.")]
        public string name;
        [Tooltip("This is the sound clip that is played when 'name' is used.")]
        public AudioClip clip;
	}

    [Tooltip("Clips should be added here, along with the name we want to use for them.")]
    public List<AudioContainer> sfxList = new List<AudioContainer>();

    // Exposing the current music and effect volumes using properties
    /* Music Volume Property */
    public static float MusicVolume
    {
        get { return musicVolume; }
        set { musicVolume = value; }
    }

    /* Ambient Volume Property */
    public static float AmbientVolume
    {
        get { return ambientVolume; }
        set { ambientVolume = value; }
    }

    /* Effect Volume Property */
    public static float EffectVolume
    {
        get { return effectVolume; }
        set { effectVolume = value; }
    }

    // Assigns the AudioPlayer to the instance variable.
    private void Awake()
    {
        instance = this;
        // music must be assigned in the Inspector, as Awake already uses it.
        LevelsChanged();
    }

    //This function is called everytime the volume is adjusted via the pause menu.
    public void LevelsChanged()
    {
        // Only music.volume is set from the stored levels.
        music.volume = musicVolume;
    }

    // Play sound effects in a "round robin" fashion. It will do so, in the order they appear in the 'effects' array.
    public void PlayEffect(string sound)
    {
        // Sources are reused, so the pitch is reset to undo an earlier "Move" shift. An empty
        // effects array throws here.
        effects[effect].pitch = 1;
        // Names are matched exactly, and with duplicates the first entry wins. An unknown name
        // leaves the rotation index unchanged.
        if(sfxList.FirstOrDefault(x => x.name == sound) != null){
            effects[effect].clip = sfxList.First(x => x.name == sound).clip;
            if(sound == "Move"){
                effects[effect].pitch = Random.Range(1.2f,1.5f);
            }
            effects[effect].Play();
            // Rotating through the sources lets up to effects.Length sounds overlap before the
            // oldest is cut off.
            effect++;
            if(effect >= effects.Length){
                effect = 0;
            }
        }else{
            Debug.LogWarning(string.Format("No clip is assigned the string {0}.", sound));
        }
    }

    // Smoothly fades the music on or off.
    public void ChangeMusicState(bool setTo)
    {
        // While a fade is running no second coroutine starts: the running one is stopped, and the
        // volume jumps to the target instead.
        if(!setTo)
        {
            if (!fadingMusic)
            {
                musicFade = StartCoroutine(FadeVolume(music, false, 0, true));
            }
            else
            {
                StopCoroutine(musicFade);
                fadingMusic = false;
                music.volume = 0;
            }
        }
        if (setTo)
        {
            if (!fadingMusic)
            {
                musicFade = StartCoroutine(FadeVolume(music, true, MusicVolume, true));
            }
            else
            {
                StopCoroutine(musicFade);
                fadingMusic = false;
                music.volume = MusicVolume;
            }
        }
    }

    // Smoothly fades the ambient audio on or off.
    public void ChangeAmbientState(bool setTo)
    {
        if(!setTo)
        {
            if (!fadingAmbient)
            {
                // Ambient fades to 0.05 rather than silence, so it stays faintly audible.
                ambientFade = StartCoroutine(FadeVolume(ambient, false, 0.05f, false));
            }
            else
            {
                StopCoroutine(ambientFade);
                fadingAmbient = false;
                ambient.volume = 0.05f;
            }
        }
        if (setTo)
        {
            if (!fadingAmbient)
            {
                ambientFade = StartCoroutine(FadeVolume(ambient, true, AmbientVolume, false));
            }
            else
            {
                StopCoroutine(ambientFade);
                fadingAmbient = false;
                ambient.volume = AmbientVolume;
            }
        }
    }

    // Smoothly lerps the audio to a desired level. 'isMusic' either controls 'music' or 'ambient'
    private System.Collections.IEnumerator FadeVolume(AudioSource source, bool setTo, float targetVolume, bool isMusic)
    {
        // Set fading variables to true.
        if (isMusic) { fadingMusic = true; }
        else { fadingAmbient = true; }
        // If we're setting the audio to on, do this.
        if (setTo)
        {
            // At 2 units per second a fade from 1 to 0 takes half a second. A source already past
            // the target ends at once.
            while(source.volume < targetVolume)
            {
                source.volume = Mathf.MoveTowards(source.volume, targetVolume, 2 * Time.deltaTime);
                yield return null;
            }
        }
        // If we're setting the audio to off, do this.
        else
        {
            while (source.volume > targetVolume)
            {
                source.volume = Mathf.MoveTowards(source.volume, targetVolume, 2 * Time.deltaTime);
                yield return null;
            }
        }
        // Set fading variables to false.
        if (isMusic) { fadingMusic = false; }
        else { fadingAmbient = false; }
    }
    
}
