/*
 * Loads the current level's content when the scene wakes. It does this only if a background loader
 * is assigned. A coroutine clears the shop's level configuration, asks the current game mode to
 * start loading, and waits for the load to finish. It then initializes DOTween.
 */
using System.Collections;
using DG.Tweening;
using RC.UI;
using UnityEngine;

namespace RC.Level
{
    public class LevelManager : MonoBehaviour
    {
        [SerializeField]
        private BackgroundLoader bgLoader;
        private void Awake()
        {
            if(bgLoader != null)
            {
                // The coroutine is started by its method name as a string, so renaming
                // loadLevelContent means this string must change too.
                StartCoroutine("loadLevelContent");
            }
        }

        private IEnumerator loadLevelContent()
        {
            if(bgLoader != null)
            {
                CoreDataShop.LevelConfig = null;
            }
            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelManager.loadLevelContent : mode " + CoreData.gameMode.Id + " start load level with ID: " + CoreData.CurrentLevel.levelID);
            AsyncOperation async = null;
            try
            {
                // If LoadLevel throws, the error is logged and async stays null. Yielding null
                // waits just one frame, so the completion log and DOTween.Init still run.
                async = CoreData.gameMode.LoadLevel();
            }
            catch(System.Exception ex)
            {
                Debug.LogError("LevelManager.loadLevelContent : Cant load level by ID: " + CoreData.CurrentLevel.levelID + " and name: " + CoreData.CurrentLevel.levelName + " " + ex.Message);
            }
            yield return async;

            if(SplashDevMenu.isLogDebugInfo) Debug.Log("LevelManager.loadLevelContent : complete load level with ID: " + CoreData.CurrentLevel.levelID);
            DOTween.Init();
        }
    }
}
