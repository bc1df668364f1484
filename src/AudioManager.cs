using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{ 
    [SerializeField] private Slider sfxSlider;
    [SerializeField] private Slider musicSlider;
    [SerializeField] private AudioClip[] audioClip;
    private float musicVolume;
    private float sfxVolume;
    private int firstChangeInt;
    //Names For The Player Prefs
    private string musicPref = "MusicPref";
    private string sfxPref = "SfxPref";
    private string firstChange = "FirstChange";

    private AudioSource musicSource;
    private AudioSource sfxSource;

    void Start()
    {
        sfxSource = GetComponent<AudioSource>();
        musicSource = GameObject.FindWithTag("MainCamera").GetComponent<AudioSource>();

        //Is This The First Time Playing The Game
        //If Yes Then Make The Starting Volume Value Very Low
        //If No Then Load The Old Values
        firstChangeInt = PlayerPrefs.GetInt(firstChange);
        if(musicSlider != null && sfxSlider != null)
        {
            // PlayerPrefs.GetInt returns 0 for a missing key, so 0 means a first run; writing -1
            // makes later runs load the saved volumes instead.
            if(firstChangeInt == 0)
            {
                sfxSlider.value = 0.1f;
                musicSlider.value = 0.1f;
                PlayerPrefs.SetInt(firstChange, -1);
            }
            else
            {
                sfxSlider.value = PlayerPrefs.GetFloat(sfxPref);
                musicSlider.value = PlayerPrefs.GetFloat(musicPref);
            }
        }

    }

    void Update()

    {
        //Update The Player Pref Values With The Slider Values And Save 
        if (musicSlider != null && sfxSlider != null)
        {
            // Written every frame, so the sliders win whenever present; in scenes without sliders
            // the sources only read the saved values.
            musicVolume = musicSlider.value;
            sfxVolume = sfxSlider.value;
            PlayerPrefs.SetFloat(musicPref, musicVolume);
            PlayerPrefs.SetFloat(sfxPref, sfxVolume);
        }
        //Load The Slider Values From The Player Prefs
        musicVolume = PlayerPrefs.GetFloat(musicPref);
        sfxVolume = PlayerPrefs.GetFloat(sfxPref);

        //Set The Volume To The Player Pref Values
        musicSource.volume = musicVolume;
        sfxSource.volume = sfxVolume;
    }
    //Play/trigger A Specific Sound Effect
    //Calls The PlayOneShot() Which Is An AudioSource Method
    public void PlaySoundEffect(int index)
    {
        // index must lie within audioClip, or the array access throws.
        sfxSource.PlayOneShot(audioClip[index]);
    }

}
