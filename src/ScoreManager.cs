/*
 * Turns each catch into score and side effects: CollectConsumerable raises the static catch event,
 * adds points for the rarity name to score and its text, then lets the spawner shorten its
 * interval. One instance is kept reachable through Instance.
 */
using TMPro;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public float score;
    public TextMeshProUGUI scoreText;
    public ObjectSpawner objectSpawner;

    private static ScoreManager instance;
    public static ScoreManager Instance
    {
        get { return instance; }
    }

    public static event System.Action OnCollectConsumerable; // Event, das ausgelöst wird

    private void Awake()
    {
        // Verhindere, dass mehrere Instanzen existieren
        if (instance != null && instance != this)
        {
            Debug.LogError("Multiple instances of ScoreManager detected. Destroying duplicate.");
            // Only this component is removed, so a duplicate's GameObject stays.
            Destroy(this);
            return;
        }

        instance = this;
    }

    public void CollectConsumerable(string rarity)
    {
        // Listeners run before the points are added, so they see the old score; objectSpawner must
        // be assigned for the last step.
        OnCollectConsumerable?.Invoke(); // Event auslösen
        AddScore(rarity);
        objectSpawner.ChangeSpawnIntervall(rarity);
    }
    private void AddScore(string rarity)
    {
        score += CalculateScore(rarity);

        if (scoreText != null)
        {
            scoreText.text = score.ToString();
        }
        else
        {
            Debug.LogError("ScoreManager.scoreText is not assigned!");
        }
    }

    /// <summary>
    /// Unknown names score 0, and Collectable and Exotic both give 100.
    /// </summary>
    private int CalculateScore(string rarity)
    {
        int addedScore;
        switch(rarity)
        {
            case "Common":
            addedScore = 10;
            break;
            case "Uncommon":
            addedScore = 20;
            break;
            case "Rare":
            addedScore = 50;
            break;
            case "Exotic":
            addedScore = 100;
            break;
            case "Collectable":
            addedScore = 100;
            break;
            default:
            addedScore = 0;
            break;
        }
        return addedScore;
    }
}
