/*
 * Starts, stops and raises the pitch of the AudioSource on its own object, which it looks up in
 * Start, so Start must run before any of these calls.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    private AudioSource m_audioSource;

    void Start()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

    public void StartMusic()
    {
        m_audioSource.Play();
    }

    public void StopMusic()
    {
        m_audioSource.Stop();
    }

    public void SpeedUp(float amount)
    {
        m_audioSource.pitch += amount;
    }
}
