/*
 * Makes a good fall at fallSpeed while its spin swings smoothly between directions, and removes it
 * when it drops below the screen or is caught. A catch by a collider on the Collector layer hides
 * the sprite, reports the rarity name to ScoreManager, reports the title to GameManager for the
 * Collectable rarity, then destroys the object.
 */
using UnityEngine;

public class ConsumeGood : MonoBehaviour
{
    [Header("Meta Information")]
    [SerializeField]
    private string title;

    /// <summary>
    /// Its enum name, not its number, is what ScoreManager and ObjectSpawner match on, so renaming
    /// a member changes scoring and grouping.
    /// </summary>
    public RarityEnum rarityValue;
    public enum RarityEnum
    {
        Common, Uncommon, Rare, Exotic, Collectable
    }


    [SerializeField] 
    private float fallSpeed;

    [SerializeField]
    private float rotationSpeed = 30f;

    private float currentRotationSpeed;

    [SerializeField]
    private float directionChangeInterval = 5f;

    private int rotationDirection = 1;
    private float elapsedTime = 0f;
    private const string layer = "Collector";

    [SerializeField]
    private AudioSource audioSource;

    private bool hasBeenDestroyed = false;

    [SerializeField]
    private SpriteRenderer spriteRenderer;


    void Update()
    {
        // Sicherstellen, dass das Objekt nicht mehr existiert
        if (hasBeenDestroyed)
        {
            return;
        }

        // Bewegt das Objekt nach unten
        transform.Translate(Vector3.down * fallSpeed * Time.deltaTime);

        // Zeitbasierte Änderung der Rotationsrichtung
        elapsedTime += Time.deltaTime;
        if (elapsedTime >= directionChangeInterval)
        {
            elapsedTime = 0f;
            rotationDirection *= -1; // Drehrichtung umkehren
        }

        // Sanftes Drehen
        currentRotationSpeed = Mathf.Lerp(currentRotationSpeed, rotationSpeed * rotationDirection, Time.deltaTime);
        // currentRotationSpeed was moved only a Time.deltaTime fraction toward plus or minus
        // rotationSpeed just above, so each direction change eases in gradually instead of
        // reversing the spin at once.
        transform.Rotate(Vector3.forward * currentRotationSpeed * Time.deltaTime);

        // Zerstört das Objekt, wenn es unter dem Bildschirm ist
        if (transform.position.y < -10f)
        {
            DestroyObject();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Destroy only takes effect later in the frame, so this flag stops a second trigger or
        // Update in between from scoring or destroying twice.
        if (hasBeenDestroyed)
        {
            return;
        }

        if(other.gameObject.layer == LayerMask.NameToLayer(layer))
        {

            spriteRenderer.enabled = false;

            if (ScoreManager.Instance != null)
            {
                ScoreManager.Instance.CollectConsumerable(rarityValue.ToString());
            }
            else
            {
                Debug.LogError("ScoreManager instance is missing!");
            }

            // Collectables are scored like any good and are then also sent by title, which
            // GameManager matches against its accessory names.
            if (rarityValue == RarityEnum.Collectable)
            {
                if (GameManager.InstanceGM != null)
                    GameManager.InstanceGM.CollectCollectable(title);
                else
                {
                    Debug.LogError("GameManager instance is missing!");
                }
            }
                
            DestroyObject();

        }
    }

    private void DestroyObject()
    {
        if (hasBeenDestroyed)
        {
            return;
        }

        hasBeenDestroyed = true; // Markiere das Objekt als zerstört
        Destroy(gameObject); // Zerstöre das GameObject
    }
}
