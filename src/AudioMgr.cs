/*
 * Plays one-shot sound effects through the AudioSource on the same object, picking the clip by an
 * AudioType value. Other scripts reach it through the static Instance that Awake sets.
 */
using UnityEngine;


public class AudioMgr : MonoBehaviour
{
    public static AudioMgr Instance;

    private AudioSource m_audio;

    public AudioClip launchClip;
    public AudioClip buttonClip;
    public AudioClip breakClip;
    private void Awake()
    {
        Instance = this;
        m_audio = GetComponent<AudioSource>();
    }


    public void PlayOnShot(AudioType t)
    {
        // An AudioType with no matching case plays nothing.
        switch (t)
        {
            case AudioType.Launch:
                m_audio.PlayOneShot(launchClip);
                break;
            case AudioType.Button:
                m_audio.PlayOneShot(buttonClip);
                break;
            case AudioType.Breake:
                m_audio.PlayOneShot(breakClip);
                break;
        }
    }
}
