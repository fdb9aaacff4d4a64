/*
 * Bursts the end-scene bubble through its BubbleController when a collider on the Collector layer
 * enters this trigger.
 */
using UnityEngine;

public class Bubble : MonoBehaviour
{
    public BubbleController bubbleController;
   private void OnTriggerEnter2D(Collider2D other){
        Debug.Log("Correct layer detected23");
        if (other.gameObject.layer == LayerMask.NameToLayer("Collector"))
            {
                Debug.Log("Correct layer detected11");
                // BubbleBurst acts only while bubbleBurst is false, so setting the flag after the
                // call lets this first hit burst and blocks repeats.
                bubbleController.BubbleBurst();
                bubbleController.bubbleBurst=true;
            }
        }
    }
