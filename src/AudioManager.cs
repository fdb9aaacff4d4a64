using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [Header("Audio Settings")]
    [SerializeField]
    private int maxActiveAudioSources = 5; // Maximale Anzahl der gleichzeitig aktiven AudioSources

    private readonly List<AudioSource> activeAudioSources = new List<AudioSource>(); // Verweise auf aktive AudioSources

    private readonly List<AudioSource> temporaryAudioSources = new List<AudioSource>(); // Von PlaySound(AudioClip) erstellte AudioSources

    /// <summary>
    /// Keeps one instance across scene loads; duplicates destroy their whole GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Returns false and does not play when the clip is missing or maxActiveAudioSources are
    /// already playing.
    /// </summary>
    public bool PlaySound(AudioSource audioSource)
    {
        if (audioSource == null || audioSource.clip == null)
        {
            Debug.LogError("AudioSource oder Clip fehlt!");
            return false;
        }

        // Entferne inaktive oder nicht mehr referenzierte AudioSources
        CleanupActiveAudioSources();

        // Prüfe die Grenze
        if (activeAudioSources.Count >= maxActiveAudioSources)
        {
            Debug.LogWarning("Maximale Anzahl der aktiven AudioSources erreicht!");
            return false;
        }

        // Spiele den Sound
        try
        {
            audioSource.Play();
            // A source that is already listed is restarted; its coroutine still removes it.
            if (activeAudioSources.Contains(audioSource))
            {
                return true;
            }
            activeAudioSources.Add(audioSource);

            // Optional: Entferne die AudioSource nach dem Abschluss
            StartCoroutine(RemoveAfterPlaying(audioSource));
        }
        catch (System.Exception ex)
        {
            Debug.LogError("Fehler beim Abspielen der AudioSource: " + ex.Message);
            return false;
        }

        return true; // Sound erfolgreich abgespielt
    }

    /// <summary>
    /// Adds a temporary AudioSource to this GameObject; it is destroyed once it has played, or at
    /// once if it is refused.
    /// </summary>
    public bool PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            Debug.LogError("Audioclip fehlt!");
            return false;
        }

        // Erstelle eine temporäre AudioSource
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        temporaryAudioSources.Add(audioSource);
        if (PlaySound(audioSource))
        {
            return true;
        }

        temporaryAudioSources.Remove(audioSource);
        Destroy(audioSource);
        return false;
    }

    private IEnumerator RemoveAfterPlaying(AudioSource audioSource)
    {
        if (audioSource == null)
            yield break;

        // Warte, bis der Sound abgeschlossen ist
        while (audioSource.isPlaying)
        {
            yield return null;
        }

        // Entferne die AudioSource aus der Liste
        if (audioSource != null && activeAudioSources.Contains(audioSource))
        {
            activeAudioSources.Remove(audioSource);
        }

        // Zerstöre die AudioSource, wenn sie temporär war
        if (temporaryAudioSources.Remove(audioSource))
        {
            Destroy(audioSource);
        }
    }

    private void CleanupActiveAudioSources()
    {
        // Entferne inaktive oder nicht mehr references AudioSources
        activeAudioSources.RemoveAll(source => source == null || !source.isPlaying);
    }
}
