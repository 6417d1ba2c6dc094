/*
 * Plays the forward or back click clip through one audio source created with the object; Click
 * plays forward unless told otherwise.
 */
using UnityEngine;

namespace GameEngine {

    public class GameEngineAudio {
        public AudioClip audioClipForward = new AudioClip();
        public AudioClip audioClipBack = new AudioClip();

        AudioSource audioSource = new GameObject("Audio").AddComponent<AudioSource>();

        public void Click(bool forward = true)
            {
            PlayOneShot(forward ? audioClipForward : audioClipBack);
            }

        public void PlayOneShot(AudioClip clip)
            {
            audioSource.PlayOneShot(clip);
            }
    }
}
