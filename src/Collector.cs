using UnityEngine;

/// <summary>
/// Marks the catching object; catches are detected by the goods through its layer.
/// </summary>
public class Collector : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter(Collider other) {
    }
}
