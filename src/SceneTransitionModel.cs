/*
 * Switches scenes behind a loading screen that is created once and kept across scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTransitionModel : Model
{
    [SerializeField] private LoadingScreen loadingScreenTemplate;

    private LoadingScreen loadingScreenInstance;

    public override void Init()
    {
        loadingScreenInstance = Instantiate(loadingScreenTemplate);
        DontDestroyOnLoad(loadingScreenInstance);
    }

    /// <summary>
    /// The scene loads inside the callback given to ShowLoadingScreen, and onComplete is passed on
    /// to HideLoadingScreen.
    /// </summary>
    public void TransitionToScene(string sceneName, Action onComplete = null)
    {
        loadingScreenInstance.ShowLoadingScreen(() =>
        {
            SceneManager.LoadScene(sceneName);
            loadingScreenInstance.HideLoadingScreen(onComplete);
        });        
    }
    public void TransitionToScoreOverviewScene(Action onComplete = null)
    {
        TransitionToScene("Scenes/ScoreScene", onComplete) ;
    }
}
