// Stand-in for the vehicle physics asset's car sound script: one-off sounds at a point.
using UnityEngine;

public class CarSound : MonoBehaviour
{
    public AudioClip CrashSound;

    public void PlayOneTime(AudioClip clip, Vector3 position, float volume)
    {
        AudioSource.PlayClipAtPoint(clip, position, volume);
    }
}
