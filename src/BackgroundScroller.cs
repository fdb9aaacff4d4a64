/*
 * Moves the background and two factory transforms down a fixed step for every good caught,
 * listening to the static ScoreManager catch event from Awake until OnDestroy. Each catch sets new
 * targets one step below the current positions and starts a short coroutine that eases the
 * transforms there; Factory2 moves a third as far as the others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    private Vector3 moveStep;

    [SerializeField]
    private Transform backgroundMaterial;
    /// <summary>
    /// Total downward distance spread over collectLimit catches: with 95 and a collectLimit of
    /// 1000, each catch moves 0.095 units.
    /// </summary>
    private float scrollLimit = 95f;
    public float consumedObjects;
    public float collectLimit;
    private float scrollIncrementPerObject;

    [SerializeField]
    private int[] parallaxLayers;

    [SerializeField]
    private float[] parallaxSpeeds;

    [Header("Background Objects")]
    
    [SerializeField]
    private GameObject Bubble; 

    [SerializeField]
    private GameObject Hill1;

    [SerializeField]
    private GameObject Hill2;

    [SerializeField]
    private Transform Factory1;

    [SerializeField]
    private Transform Factory2;

    private Vector3 targetPosition;       // Ziel-Position für backgroundMaterial
    private Vector3 targetPositionFactory1; // Ziel-Position für Factory1
    private Vector3 targetPositionFactory2; // Ziel-Position für Factory2

    private void Awake()
    {
        ScoreManager.OnCollectConsumerable += AddConsumerable;
        // Uses collectLimit as it holds when this Awake runs; the step is computed once here and
        // not updated afterwards.
        scrollIncrementPerObject = scrollLimit / collectLimit;
        moveStep = new Vector3(0, -scrollIncrementPerObject, 0);
    }

    void AddConsumerable()
    {
        consumedObjects++;

        // Berechnung der Ziel-Positionen
        targetPosition = backgroundMaterial.position + moveStep;
        targetPositionFactory1 = Factory1.position + moveStep;
        // Dividing by 3 gives the slower layer: with a step of -0.095, Factory2 goes down about
        // 0.032.
        targetPositionFactory2 = Factory2.position + new Vector3(0, moveStep.y / 3f, 0);

        // Each catch starts another coroutine, and all of them read the shared target fields every
        // frame, so a later catch also redirects any lerp still running.
        StartCoroutine(LerpToPosition());
    }

    /// <summary>
    /// Eases the three transforms to their targets over 0.1 seconds; each is snapped to its exact
    /// target at the end.
    /// </summary>
    private IEnumerator LerpToPosition()
    {
        float elapsedTime = 0f;
        float duration = 0.1f;

        Vector3 startPosition = backgroundMaterial.position;
        Vector3 startPositionF1 = Factory1.position;
        Vector3 startPositionF2 = Factory2.position;

        // Lerp für die Position
        while (elapsedTime < duration)
        {
            backgroundMaterial.position = Vector3.Lerp(startPosition, targetPosition, elapsedTime / duration);
            Factory1.position = Vector3.Lerp(startPositionF1, targetPositionFactory1, elapsedTime / duration);
            Factory2.position = Vector3.Lerp(startPositionF2, targetPositionFactory2, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Setze die Endposition, falls durch Rundungsfehler oder andere Probleme noch nicht exakt
        backgroundMaterial.position = targetPosition;
        Factory1.position = targetPositionFactory1;
        Factory2.position = targetPositionFactory2;
    }

    void Update()
    {

    }
    private void OnDestroy()
    {
        ScoreManager.OnCollectConsumerable -= AddConsumerable; // Vermeide Speicherlecks
    }
}
