/*
 * Runs one pooled web request at a time as a coroutine and reports the outcome through two events.
 * StartRequest stores the URL and body and marks the object active. Update starts the coroutine
 * only while the static WWWManager.SessionCounter is below COUNT_PARALLEL_SESSION, so all posts
 * share that cap. A failed request is retried by returning to the active state. After the final
 * result, both events are reset and the state is set to completed so that WWWManager can reuse the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RC.UI;

/// <summary>
/// WWW POST.
/// Объект для POST-запросов по средствам WWW
/// Раньше POST-запросы были реализованы как тред, но в WebGL треды не работают.
/// Данный класс реализует POST как корутину.
/// </summary>
namespace RC
{
    public class WWWPost : MonoBehaviour
    {

        #region Enums

        public enum PostState
        {
            none = 0,
            active = 1,
            inprogress = 2,
            completed = 3
        }

        #endregion

        #region Public Variables

        [SerializeField]
        public PostState State = PostState.none;
        #endregion

        #region Private Variables
        private int countOfTry = 0;

        // Methods for callback
        public delegate void WWWPostDelegate(WWWPost post, WWW www, Dictionary<string, string> specialData);

        /// <summary>
        /// Starting with an empty handler lets Invoke run with no subscribers. The same empty
        /// handlers are reassigned after each finished request, so a reused object never calls the
        /// previous caller's handlers.
        /// </summary>
        public event WWWPostDelegate WWWResponse = (post, www, specialData) => {};

        public event WWWPostDelegate WWWResponseWithError = (post, www, specialData) => {};

        private readonly int MAX_COUNT_OF_TRY = 3;

        private string url = string.Empty;
        private byte[] rawData = new byte[0];
        private Dictionary<string, string> specialData = new Dictionary<string, string>();

        #endregion

        #region MonoBehaviour
#region Unity Methods

        private void Update()
        {
            // Only active objects take a slot. The counter is incremented here and decremented on
            // every exit from waitForRequest, retries included.
            if (WWWManager.SessionCounter < WWWManager.COUNT_PARALLEL_SESSION && State == PostState.active)
            {
                WWWManager.SessionCounter++;       
                State = PostState.inprogress;
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("WWPOST.Update : data <" + gameObject.name + "> generation complete, start coroutine; Try: " + countOfTry);

                StartCoroutine(waitForRequest(url, rawData, specialData));

            }

        }
#endregion
        #endregion


        public void StartRequest(string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            gameObject.name = "www_Post_" + url;
            this.url = url;
            this.rawData = rawData;
            this.specialData = specialData;
            State = PostState.active;
            // Reactivates an object that a previous request deactivated, so that Update runs again
            // and can pick it up.
            gameObject.SetActive(true);
        }

        IEnumerator waitForRequest (string url, byte[] rawData, Dictionary<string, string> specialData)
        {
            yield return new WaitForEndOfFrame();
            // An empty body sends a plain GET through WWW; any bytes make it a POST.
            WWW www = rawData.Length > 0 ? new WWW(url, rawData) : new WWW(url);
            while (!www.isDone)
            {
                yield return www;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("WWWPOST.waitForRequest : Request ERROR " + www.error + " " + www.url);
                // countOfTry counts retries, so with MAX_COUNT_OF_TRY at 3 a request runs at most
                // four times before WWWResponseWithError fires.
                if (countOfTry < MAX_COUNT_OF_TRY)
                {
                    countOfTry++;
                    WWWManager.SessionCounter--;
                    State = PostState.active;
                }
                else
                {
                    WWWResponseWithError.Invoke(this, www, specialData);
                    WWWResponse = (post1, www1, specialData1) =>{};
                    WWWResponseWithError = (post1, www1, specialData1) =>{};
                    WWWManager.SessionCounter--;
                    countOfTry = 0;
                    State = PostState.completed;
                    gameObject.SetActive(false);
                }
            }
            else
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("WWWPOST.waitForRequest : Request data: " + www.text);
                WWWResponse.Invoke(this, www, specialData);
                WWWResponse = (post1, www1, specialData1) =>{};
                WWWResponseWithError = (post1, www1, specialData1) =>{};
                WWWManager.SessionCounter--;
                countOfTry = 0;
                State = PostState.completed;
                gameObject.SetActive(false);
            }
        }
    }

}
