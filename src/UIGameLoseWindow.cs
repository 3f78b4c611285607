/*
 * The lose screen replays its animation each time it is enabled and passes its restart and quit
 * buttons on to GameManager and the application.
 */
using UnityEngine;

public class UIGameLoseWindow : MonoBehaviour
{
    public Animation AnimComponent;

    private void OnEnable()
    {
        AnimComponent.Play();
    }

    public void RestartGame()
    {
        GameManager.Inst.RestartGame();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
