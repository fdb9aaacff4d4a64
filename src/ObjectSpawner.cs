/*
 * Spawns falling goods at the top of the play field on a timer, plus scheduled collectables, from
 * OnStartGame until OnGameEnd. Awake sorts the prefabs into four rarity lists and rolls the first
 * pick; each spawn instantiates the pending pick and rolls the next, so the choice is made one
 * spawn ahead. While spawning, Update also drives the elapsed clock shown in timeText.
 * ScoreManager calls ChangeSpawnIntervall on each catch, which shortens the interval by rarity.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
    private static ObjectSpawner instance;

    public static ObjectSpawner Instance
    {
        get { return instance; }
    }

    // Prefabs and Spawn Parameters
    public List<GameObject> objectsToSpawn; // Liste der Prefabs
    /// <summary>
    /// Seconds taken off spawnInterval per catch before rarity weighting; if negative,
    /// ChangeSpawnIntervall refuses the change.
    /// </summary>
    public float spawnIntervalMultiplier;
    [Header("Object Spawning")]
    [SerializeField]
    private float spawnInterval = 1f; // Zeit zwischen Spawns
    public float playFieldWidth = 6f; // Spielfeldbreite für zufällige X-Position

    /// <summary>
    /// The four probabilities are cumulative thresholds for one roll, not normalised: with the
    /// defaults, rolls below 0.6 pick common, below 0.85 uncommon, below 0.95 rare, and the rest
    /// exotic.
    /// </summary>
    [Header("Wahrscheinlichkeitswerte")]
    [SerializeField]
    private float commonProbability = 0.6f;

    [SerializeField]
    private float uncommonProbability = 0.25f;

    [SerializeField]
    private float rareProbability = 0.1f;

    [SerializeField]
    private float exoticProbability = 0.05f;

    [Header("Collectables Spawning")]
    public List<GameObject> collectibalesToSpawn;
    /// <summary>
    /// Seconds of gameDuration at which the collectable at the same index in collectibalesToSpawn
    /// appears; they are read in list order.
    /// </summary>
    public List<float> collectableSpawnTimes;
    public int nextCollectableIndex;

    [Header("Debug Information")]
    public int nextObjectIndex;
    public int objectAmount;
    public float timeSinceLastSpawn;
    public float gameDuration;
    [SerializeField]
    private int amountCollected;
    public TextMeshProUGUI timeText;

     public List<GameObject> commonObjects;
    public List<GameObject> uncommonObjects;
    public List<GameObject> rareObjects;
    public List<GameObject> exoticObjects;
    public bool startSpawning;

    private void Awake()
    {
        objectAmount = objectsToSpawn.Count;
        ScoreManager.OnCollectConsumerable += AddConsumerable;
        GameManager.OnStartGame += StartSpawning;
        GameManager.OnGameEnd += StopSpawning;
        GroupByRarity();
        SelectNextObject();
    }

    private void Update()
    {
        if (startSpawning)
        {
            timeSinceLastSpawn += Time.deltaTime;

            gameDuration += Time.deltaTime;
            // TimeSpan.Minutes wraps at 60, so the display shows minutes and seconds within the
            // hour; the clock stops advancing when spawning stops.
            System.TimeSpan time = System.TimeSpan.FromSeconds(gameDuration);
            timeText.text = string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);

            if (timeSinceLastSpawn >= spawnInterval)
            {
                SpawnObject();
                // Resetting to zero rather than subtracting drops any overshoot, and at most one
                // good spawns per frame however short the interval is.
                timeSinceLastSpawn = 0f;
            }

            SpawnCollectableManager();
        }
    }


    private void SpawnObject()
    {
        // Erstelle zufällige X-Position
        Vector2 spawnPosition = transform.position;
        // Goods appear across the full width, -3 to 3 with the default 6, at height 5.5; the
        // Vector2 drops the spawner's z, so they sit at z 0.
        spawnPosition.x = UnityEngine.Random.Range(-playFieldWidth / 2, playFieldWidth / 2);
        spawnPosition.y = 5.5f;

        Instantiate(objectsToSpawn[nextObjectIndex], spawnPosition, Quaternion.identity);

        SelectNextObject();
    }

    private void SelectNextObject()
    {
        float randomValue = UnityEngine.Random.Range(0f, 1f);
    
        // One roll in 0..1 picks the rarity: a roll of 0.7 fails the common test and passes the
        // uncommon one. The index drawn within that rarity list is then reused as a slot in
        // objectsToSpawn, which is overwritten with the picked prefab; the rarity lists stay as
        // filled in Awake.
        if (randomValue < commonProbability)
        {
            
            // spawn common
            nextObjectIndex = UnityEngine.Random.Range(0, commonObjects.Count);
            // With no good of the rolled rarity, the good at index 0 spawns as it stands.
            if (commonObjects.Count == 0)
            {
                return;
            }
            objectsToSpawn[nextObjectIndex] = commonObjects[nextObjectIndex];
        }
        else if (randomValue < (commonProbability + uncommonProbability))
        {
            
            // spawn uncommon
            nextObjectIndex = UnityEngine.Random.Range(0, uncommonObjects.Count);
            if (uncommonObjects.Count == 0)
            {
                return;
            }
            objectsToSpawn[nextObjectIndex] = uncommonObjects[nextObjectIndex];
        }
        else if (randomValue < (commonProbability + uncommonProbability + rareProbability))
        {
            
            // spawn rare
            nextObjectIndex = UnityEngine.Random.Range(0, rareObjects.Count);
            if (rareObjects.Count == 0)
            {
                return;
            }
            objectsToSpawn[nextObjectIndex] = rareObjects[nextObjectIndex];
        }
        else
        {
            
            // spawn exotic
            nextObjectIndex = UnityEngine.Random.Range(0, exoticObjects.Count);
            if (exoticObjects.Count == 0)
            {
                return;
            }
            objectsToSpawn[nextObjectIndex] = exoticObjects[nextObjectIndex];
        }
    }

    void SpawnCollectableManager(){

        // Stops once the schedule or the prefab list runs out, whichever is shorter.
        if (collectableSpawnTimes == null || collectibalesToSpawn == null || nextCollectableIndex >= collectableSpawnTimes.Count || nextCollectableIndex >= collectibalesToSpawn.Count)
        {
            return;
        }

        // At most one collectable spawns per frame; if several times have passed, the rest follow
        // on later frames, one each.
        if (gameDuration >= collectableSpawnTimes[nextCollectableIndex])
        {
            SpawnCollectable();
        }
    }

    void SpawnCollectable()
    {
        if (collectibalesToSpawn == null || nextCollectableIndex >= collectibalesToSpawn.Count)
        {
            return;
        }

        Vector2 spawnPosition = transform.position;
        // Collectables keep one unit from each edge: with width 6 they land between -2 and 2.
        spawnPosition.x = UnityEngine.Random.Range(-((playFieldWidth / 2) -1), ((playFieldWidth / 2) - 1));
        spawnPosition.y = 5.5f;

        Instantiate(collectibalesToSpawn[nextCollectableIndex], spawnPosition, Quaternion.identity);

        nextCollectableIndex++;
    }

    void GroupByRarity()
    {
        // Initialisiere die Listen
        commonObjects = new List<GameObject>();
        uncommonObjects = new List<GameObject>();
        rareObjects = new List<GameObject>();
        exoticObjects = new List<GameObject>();

        // Durchlaufe die Liste
        foreach (GameObject obj in objectsToSpawn)
        {
            // Each non-null prefab needs a ConsumeGood component; Collectable-rarity prefabs fall
            // to the warning and are never picked as ordinary goods.
            if (obj != null)
            {
                // Klassifiziere basierend auf der Rarität
                switch (obj.GetComponent<ConsumeGood>().rarityValue.ToString())
                {
                    case "Common":
                        commonObjects.Add(obj);
                        break;
                    case "Uncommon":
                        uncommonObjects.Add(obj);
                        break;
                    case "Rare":
                        rareObjects.Add(obj);
                        break;
                    case "Exotic":
                        exoticObjects.Add(obj);
                        break;
                    default:
                        Debug.LogWarning($"Object {obj.name} has an unrecognized or missing tag!");
                        break;
                }
            }
        }
    }

    void AddConsumerable()
    {
        amountCollected++;
    }

    void StartSpawning()
    {
        startSpawning = true;
    }

    void StopSpawning()
    {
        startSpawning = false;
    }

    private void OnDestroy()
    {
        // The events are static, so without this the destroyed spawner would still be called.
        ScoreManager.OnCollectConsumerable -= AddConsumerable;
        GameManager.OnStartGame -= StartSpawning;
        GameManager.OnGameEnd -= StopSpawning;
    }

    public void ChangeSpawnIntervall(string rarity)
    {
        if (spawnIntervalMultiplier < 0)
        {
            Debug.LogError("Ungültiger spawnIntervalMultiplier: Der Wert darf nicht negativ sein.");
            return;
        }

        float weightMultiplier;
        switch (rarity)
        {
            case "Common":
                weightMultiplier = 0.9f;
                break;
            case "Uncommon":
                weightMultiplier = 0.8f;
                break;
            case "Rare":
                weightMultiplier = 0.6f;
                break;
            case "Exotic":
                weightMultiplier = 0.3f;
                break;
            default:
                Debug.LogWarning("Unbekanntes Raritätslevel: " + rarity);
                return;
        }
        Debug.Log("weightMultilier" + weightMultiplier);
        // The rarer the catch, the larger the cut: with spawnIntervalMultiplier 0.1, an exotic
        // catch takes 0.07 s off and a common one 0.01 s, with a floor of 0.005 s. Collectables
        // reach the default case and leave the interval unchanged.
        spawnInterval = Mathf.Max(0.005f, spawnInterval - (1 - weightMultiplier) * spawnIntervalMultiplier);
    }
}
