/*
 * While startBubbleMovement is set and no burst has happened, Update lowers every Bubble-tagged
 * object and the bubble sprite; the first burst hides the sprite, plays the sound and pushes each
 * tagged object with a random force.
 */
using UnityEngine;

public class BubbleController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] bubbles;
    public bool startBubbleMovement = false;
    public bool bubbleBurst = false;

    [SerializeField]
    private Transform bubbleSprite;

    [SerializeField]
    private AudioSource bubbleSound;

    void Awake()
    {
        // FindGameObjectsWithTag returns only active objects, so bubbles inactive at Awake are
        // never moved.
        bubbles = GameObject.FindGameObjectsWithTag("Bubble");
    }
    public void BubbleBurst()
    {
        if(!bubbleBurst){
            bubbleSound.Play();
            bubbleSprite.gameObject.SetActive(false);
            foreach (var item in bubbles)
            {                
                // Each push is 15 to 120 upward and -15 to 50 sideways, applied up to a unit above
                // or below the centre, which also adds spin; every tagged object needs a
                // Rigidbody2D.
                Vector2 force = new Vector2(Random.Range(-15f,50f), Random.Range(15f,120f));
                float randomYOffset = Random.Range(-1f,1f);
                
                item.GetComponent<Rigidbody2D>().AddForceAtPosition(force,item.transform.position + new Vector3(0, randomYOffset, 0));
            }
        }
    }

    void Update()
    {
        if (startBubbleMovement && !bubbleBurst)
        {
            
            foreach (var item in bubbles)
            {                
                item.transform.position += new Vector3(0,-0.01f,0);
            }
            bubbleSprite.transform.position += new Vector3(0,-0.01f,0);
        }
    }
}
