/*
 * Switches the scene from menu to play when StartGame is called. It hides the logo, start button
 * and menu particles, and shows the time, score and collectables objects. It also sets the
 * character controller's flag so it follows the mouse and tells GameManager to start. After that,
 * Update adds up the seconds since the start.
 */
using UnityEngine;

public class StartScene : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CharacterController characterController;
    float gameTime;
    [SerializeField] private GameObject logo;
    [SerializeField] private GameObject startButton;
    [SerializeField] private GameObject time;
    [SerializeField] private GameObject score ;
    [SerializeField] private GameObject collectables;
    [SerializeField] private GameObject menuParticles;
    private bool gameStarted;
    float timeSinceStart;
    public void StartGame()
    {
        logo.gameObject.SetActive(false);
        startButton.gameObject.SetActive(false);
        menuParticles.gameObject.SetActive(false);

        gameStarted = true;
        characterController.gameStarted = true;
        
        
        EndStartScene();
        
    }

    private void EndStartScene() 
    {
        time.gameObject.SetActive(true);
        score.gameObject.SetActive(true);
        collectables.gameObject.SetActive(true);

        GameManager.InstanceGM.StartGame();
    }

    private void Update()
    {
        if (gameStarted) 
        {
            // Counts only once StartGame has set gameStarted.
            timeSinceStart = timeSinceStart + Time.deltaTime;
        }
    }
}
