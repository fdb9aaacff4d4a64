/*
 * Runs the end sequence once GameManager raises its end event. More than 3 seconds later Update
 * switches the character controller's flags from game to end mode and sets the bubble drifting;
 * when BubbleController reports the burst, a chain of coroutines runs in order, each started by
 * the previous one's callback: the end sprite fades in over 2 seconds, every sprite under the
 * character fades out over 3, the end panel shrinks over 2, and the end text shows the number of
 * goods caught. If a step lacks its object, the chain stops there.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndScene : MonoBehaviour
{
    public bool endGame;
    private float timeSinceEndGame;
    private bool endSceneStarted = false;
    private bool endSceneTransitionStarted = false;

    [SerializeField]
    private CharacterController _characterController;

    [SerializeField]
    private GameObject _bubble;

    [SerializeField]
    private BubbleController _bubbleController;

    [SerializeField]
    private SpriteRenderer endMaterialMat;
    
    [SerializeField]
    private Transform endPanel;

    [SerializeField]
    private GameObject endText;

    [SerializeField]
    private TMP_Text endGameText;

    [SerializeField]
    private GameObject quitButton;

    void Awake()
    {        
        GameManager.OnGameEnd += EndGame;
    }

    void Update()
    {
        if (endGame)
        {
            timeSinceEndGame += Time.deltaTime;

            // From here on this block runs every frame; only the character hand-over is guarded to
            // run once, while the two bubble lines are simply repeated.
            if (timeSinceEndGame > 3)
            {
                if (!endSceneTransitionStarted)
                {
                    StartEndSceneTransition();   
                }
            
                _bubble.SetActive(true);
                _bubbleController.startBubbleMovement = true;
            }
            
            // endSceneStarted keeps the fade chain from starting again on later frames while
            // bubbleBurst stays true.
            if (_bubbleController.bubbleBurst && !endSceneStarted)
            {                
                StartEndScene();
            }
        }
    }

    void StartEndScene(){
        endSceneStarted = true;
        // With no end sprite assigned nothing after this starts, so the panel and end text never
        // appear.
        if (endMaterialMat != null)
        {
            StartCoroutine(FadeInSpriteRenderer(endMaterialMat, 2f, OnEndMaterialFadeComplete));
        } 
    }

    void StartEndSceneTransition()
    {
        endSceneTransitionStarted = true;
        _characterController.gameStarted = false;
        _characterController.endGameStarted = true;
        _characterController.endStartMousePosition = _characterController.cursor.position;
    }

    void EndGame(){
        endGame = true;
    }

    IEnumerator FadeInSpriteRenderer(SpriteRenderer spriteRenderer, float duration, System.Action onComplete = null)
    {
        float elapsedTime = 0f;
        Color startColor = spriteRenderer.color;
        Color targetColor = new Color(startColor.r, startColor.g, startColor.b, 1f);

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Mathf.Lerp clamps its fraction to 0..1, so alpha rises from 0 whatever the sprite's
            // starting alpha: with 2 seconds, alpha is 0.25 after half a second and 1 on the last
            // frame.
            float t = Mathf.Lerp(0f, 1f, elapsedTime / duration);
            spriteRenderer.color = new Color(startColor.r, startColor.g, startColor.b, t);
            yield return null; // Warten bis zum nächsten Frame
        }

        spriteRenderer.color = targetColor;

        // Callback ausführen, falls angegeben
        onComplete?.Invoke();
    }

    void OnEndMaterialFadeComplete()
    {
        if (_characterController != null)
        {
            // Starte das Ausblenden aller kinder SpriteRenderer
            StartCoroutine(FadeOutAllChildSprites(_characterController.transform, 3, OnAllSpritesFadeOutComplete));
        }
    }

    IEnumerator FadeOutAllChildSprites(Transform parent, float duration, System.Action onComplete = null)
    {
        // Sammle alle SpriteRenderer unter dem parent
        SpriteRenderer[] childSprites = parent.GetComponentsInChildren<SpriteRenderer>();

        // The array holds sprites on the parent and its active children; with none, the coroutine
        // ends without calling onComplete, so the panel and end text never come.
        if (childSprites.Length == 0)
        {   
            yield break; // Keine SpriteRenderer gefunden
        }

        float elapsedTime = 0f;
        Color[] startColors = new Color[childSprites.Length];

        // Speichere die anfänglichen Farben jeder SpriteRenderer
        for (int i = 0; i < childSprites.Length; i++)
        {
            startColors[i] = childSprites[i].color;
        }

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Alpha falls from 1 to 0 with clamped time while each sprite keeps its own colour;
            // after 1.5 of 3 seconds it is 0.5.
            float t = Mathf.Lerp(1f, 0f, elapsedTime / duration);

            for (int i = 0; i < childSprites.Length; i++)
            {
                // A renderer destroyed during the fade is skipped rather than touched.
                if (childSprites[i] != null)
                {
                    Color startColor = startColors[i];
                    childSprites[i].color = new Color(startColor.r, startColor.g, startColor.b, t);
                }
            }

            yield return null; // Warte bis zum nächsten Frame
        }

        // Setze sicherheitshalber alle SpriteRenderer vollständig unsichtbar
        for (int i = 0; i < childSprites.Length; i++)
        {
            if (childSprites[i] != null)
            {
                Color startColor = startColors[i];
                childSprites[i].color = new Color(startColor.r, startColor.g, startColor.b, 0f);
            }
        }

        // Aktion abschließen, z. B. weitere Logik aufrufen
        onComplete?.Invoke();
    }

    void OnAllSpritesFadeOutComplete()
    {
        if (endPanel != null)
        {
            // If endPanel is a plain Transform rather than a RectTransform, the cast gives null
            // and the chain ends here.
            RectTransform rectTransform = endPanel as RectTransform;
            if (rectTransform != null)
            {
                StartCoroutine(LerpScale(rectTransform, new Vector3(0.001f, 0.001f, 0.001f), 2f, OnEndPanelShrinkComplete));
            }
        }
    }

    IEnumerator LerpScale(RectTransform rectTransform, Vector3 endScale, float duration, System.Action onComplete = null)
    {
        float elapsedTime = 0f;
        Vector3 startScale = rectTransform.localScale;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Vector3.Lerp also clamps, so the scale never overshoots 0.001 even when the last
            // frame passes the duration.
            rectTransform.localScale = Vector3.Lerp(startScale, endScale, elapsedTime / duration);
            yield return null; // Warten bis zum nächsten Frame
        }

        rectTransform.localScale = endScale; // Endgültige Skalierung setzen
        onComplete?.Invoke(); // Callback aufrufen
    }

    void OnEndPanelShrinkComplete()
    {
        if (endText != null)
        {
            // endGameText and GameManager.InstanceGM must both exist here, since neither is
            // checked.
            endText.SetActive(true);

            endGameText.text = GameManager.InstanceGM.amountCollected.ToString();
            endGameText.text = $"You consumed {GameManager.InstanceGM.amountCollected} important goods! Thanks to your efforts the economy must have grown a lot!";
            endGameText.ForceMeshUpdate();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    private void OnDestroy()
    {
        // The event is static, so without this the destroyed end scene would still be called.
        GameManager.OnGameEnd -= EndGame;
    }
}
