/*
 * Keeps the game state for a round: it counts every good caught through ScoreManager's static
 * event and raises OnGameEnd once collectLimit is reached, records each distinct collectable,
 * lighting its slot and, for three names, an accessory object, and hands collectLimit to the
 * BackgroundScroller on the same GameObject. It also starts the music in Start and raises
 * OnStartGame when StartGame is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager instanceGM;
    public static GameManager InstanceGM
    {
        get { return instanceGM; }
    }


    [Header("Game Settings")]

    [SerializeField]
    public int collectLimit = 1000;

    [SerializeField] 
    private AudioSource audioSource;

    private BackgroundScroller backgroundScroller;

    [SerializeField]
    private List<string> collectables = new List<string>();
    
    [SerializeField]
    public int amountCollected;

    [SerializeField]
    private int amountCollectablesCollected;

    [SerializeField]
    private Transform[] collectablePositions;

    [SerializeField]
    private GameObject wigObject;

    [SerializeField]
    private GameObject glassesObject;

    [SerializeField]
    private GameObject chainObject;

    public static event System.Action OnCollectCollectable; // Event, das ausgelöst wird
 
    public static event System.Action OnStartGame; // Event, das ausgelöst wird

    public static event System.Action OnGameEnd; // Event, das ausgelöst wird

    private void Awake()
    {
        // Verhindere, dass mehrere Instanzen existieren
        if (instanceGM != null && instanceGM != this)
        {
            Debug.LogError("Multiple instances of GameManager detected. Destroying duplicate.");
            // Destroy(this) removes only this component, and the early return keeps the duplicate
            // from subscribing, so catches are counted once.
            Destroy(this);
            return;
        }

        ScoreManager.OnCollectConsumerable += AddConsumerable;

        instanceGM = this;

        // A BackgroundScroller on this GameObject is required; without one the next line throws.
        backgroundScroller = GetComponent<BackgroundScroller>();

        backgroundScroller.collectLimit = collectLimit;
        
    }

    public void CollectCollectable(string collectable)
    {
        // The event fires before the name is recorded, so handlers still see the earlier list and
        // count.
        OnCollectCollectable?.Invoke(); // Event auslösen
        AddCollectable(collectable);  
    }

    void Start()
    {
        audioSource.Play();
    }

    public void StartGame(){
        OnStartGame?.Invoke(); // Event auslösen
    }

    private void AddCollectable(string collectable)
    {
        if (!collectables.Contains(collectable)) // Prüft, ob das Collectable bereits existiert
        {
            collectables.Add(collectable);
            Debug.Log("Added collectable: " + collectable);
            amountCollectablesCollected++;

            ShowCollectedCollectables(collectable); // Zeigt das Collectable auf der UI

            // Only these three exact names switch on an accessory; any other name is still counted
            // and given a slot.
            if (collectable == "Wig")
            {
                wigObject.SetActive(true);
            }
            else if (collectable == "Glasses")
            {
                glassesObject.SetActive(true);
            }
            else if (collectable == "Chain")
            {
                chainObject.SetActive(true);
            }
        }
        else
        {
            Debug.Log("Collectable " + collectable + " is already collected.");
        }
    }

    private void ShowCollectedCollectables(string collectable)
    {
        if (string.IsNullOrEmpty(collectable))
        {
            Debug.LogWarning("Collectable is null or empty");
            return;
        }

        // Slots follow the order of first collection, not the name: the third distinct collectable
        // lights slot 2 whatever it is, and an index beyond the array logs a warning instead.
        int index = collectables.IndexOf(collectable); // Suche nach dem Index des Collectables
        if (index >= 0 && index < collectablePositions.Length)
        {
            collectablePositions[index].gameObject.SetActive(true); // Aktiviert die entsprechende Position
        }
        else
        {
            Debug.LogWarning("No matching collectable or position for: " + collectable);
        }
    }

    private void AddConsumerable()
    {
        amountCollected++;

        // With collectLimit 1000, the 1000th catch raises OnGameEnd, and because the test is >=
        // every later catch raises it again.
        if (amountCollected >= collectLimit)
        {
            OnGameEnd?.Invoke();
        }
    }

    private void OnDestroy()
    {
        // The event is static, so without this the destroyed manager would still count catches.
        ScoreManager.OnCollectConsumerable -= AddConsumerable;
    }
}
