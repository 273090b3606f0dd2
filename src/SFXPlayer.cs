/*
 * Plays a one-shot sound on a temporary hidden object, picking a random clip from multiClips or
 * falling back to the single clip, with a random pitch between minPitch and maxPitch. Play sets a
 * cooldown that Update counts down each frame, and calls made while it is above zero are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SFXPlayer : MonoBehaviour
{
    public AudioClip clip;
    public List<AudioClip> multiClips = new();
    public AudioMixerGroup mixer;
    public float volume = 1f;
    public float cooldown;
    public float minPitch = 1;
    public float maxPitch = 1;

    private float currentCooldown;

    public void Play()
    {
        if (currentCooldown > 0)
        {
            return;
        }

        var allClips = multiClips;
        if (multiClips == null || multiClips.Count == 0)
        {
            allClips = new( );
            allClips.Add(clip);
        }

        // If the fallback list holds an unset clip, nothing plays and the cooldown is not started.
        if(allClips[0] == null)
            return;

        var selectedClip = allClips[UnityEngine.Random.Range(0, allClips.Count)];
        
        GameObject go = new GameObject("_SFX");
        go.hideFlags = HideFlags.HideInHierarchy; 
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = selectedClip;
        source.outputAudioMixerGroup = mixer;
        source.pitch = Random.Range(minPitch, maxPitch);
        source.volume = volume;
        source.Play();
        // Higher pitch plays faster, so the lifetime is the clip length divided by pitch plus half
        // a second: a 2 s clip at pitch 2 is destroyed after 1.5 s.
        Destroy(go, selectedClip.length * (1 / source.pitch) + 0.5f);
        currentCooldown = cooldown;
    }

    private void Update()
    {
        if (currentCooldown <= 0)
        {
            return;
        }
        
        currentCooldown -= Time.deltaTime;
        if (currentCooldown < 0)
        {
            currentCooldown = 0;
        }
    }
}
