/*
 * Sets this object's AudioSource volume from a stored percentage: the sound setting when isSound
 * is true, otherwise the music setting.
 */
using UnityEngine;

public class VolumeManager : MonoBehaviour
{
    public bool isSound = true;

    void Start()
    {
        // On first run, both defaults are seeded together.
        if (!PlayerPrefs.HasKey("VolumeMusic")) 
        {
            PlayerPrefs.SetInt("VolumeMusic", 25);
            PlayerPrefs.SetInt("VolumeSounds", 100);
        }

        UpdateVolume();
    }

    public void UpdateVolume()
    {
        if (isSound) 
        {
            // The float cast prevents integer division, so 25 becomes 0.25.
            GetComponent<AudioSource>().volume = (float)PlayerPrefs.GetInt("VolumeSounds") / 100;
        } else 
        {
            GetComponent<AudioSource>().volume = (float)PlayerPrefs.GetInt("VolumeMusic") / 100;
        }
    }
}
