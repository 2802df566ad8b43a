/*
 * Shows one challenge-type plane per container and plays their entry and exit animations as the
 * page moves. Awake builds the planes from the prefab and hooks the page callbacks. Start places
 * each plane in its container and gives it the matching entry of types, and Open staggers the
 * planes' appearance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RC.UI;

namespace RC2
{
    public class ChallengeTypeGenerator : MonoBehaviour
    {
        [SerializeField] float startPauseTime;
        [SerializeField] float intervalTime;

        [SerializeField] ChallengeTypePlane pref;
        [SerializeField] GameObject[] containers;
        [SerializeField] RC.Level.Level.LevelType[] types;

        [SerializeField] SimpleBtn backBtn;
        [SerializeField] Page pagePositionManager;

        static ChallengeTypeGenerator _instance;
        public static ChallengeTypeGenerator Instance
        {
            get
            {
                // Falls back to a scene search when Awake has not yet stored the instance.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ChallengeTypeGenerator>();
                }
                return _instance;
            }
        }

        ChallengeTypePlane[] planes;

        #region Initialize
        void Awake()
        {
            _instance = this;

            planes = new ChallengeTypePlane[containers.Length];

            // The prefab itself becomes the first plane, so there is one plane per container.
            planes[0] = pref;
            for (int i = 1; i < planes.Length; i++)
            {
                planes[i] = Instantiate(pref);
            }

            pagePositionManager.OnComeInStart = onComeInStart;
            pagePositionManager.OnGoOutStart = onGoOutStart;
        }

        void Start()
        {
            for (int i = 0; i < containers.Length; i++)
            {
                var trans = planes[i].transform;
                trans.parent = containers[i].transform;
                trans.localPosition = Vector3.zero;
                // types is read by container index, so it needs at least as many entries as
                // containers.
                planes[i].SetContent(types[i]);
            }
        }
        #endregion

        #region Animation
        /// <summary>
        /// Every plane is hidden first. After startPauseTime, each is shown and told to enter,
        /// intervalTime apart; inverse runs from last to first. With three planes, a pause of 0.2
        /// and an interval of 0.1, the last plane enters at 0.4 s.
        /// </summary>
        IEnumerator open(bool inverse)
        {
            ChallengeTypePlane[] planes = this.planes;
            for (int i = 0; i < planes.Length; i++)
            {
                var plane = planes[i];
                plane.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(startPauseTime);
            if (inverse)
            {
                int count = this.planes.Length - 1;
                for (int i = count; i >= 0; i--)
                {
                    planes[i].gameObject.SetActive(true);
                    planes[i].OnEnter();
                    yield return new WaitForSeconds(intervalTime);
                }
            }
            else
            {
                for (int i = 0; i < this.planes.Length; i++)
                {
                    planes[i].gameObject.SetActive(true);
                    planes[i].OnEnter();
                    yield return new WaitForSeconds(intervalTime);
                }
            }
        }

        public void Open(bool inverse = false)
        {
            StartCoroutine(open(inverse));
        }

        public void Close()
        {
            for (int i = 0; i < planes.Length; i++)
            {
                planes[i].OnExit();
            }
        }
        #endregion

        #region Page
        void onGoOutStart()
        {
            // Leaving this page opens the main menu and starts the closing animation of every
            // plane at the same time.
            NewMainMenuPlaneGenerator.Instance.Open();
            Close();
        }

        void onComeInStart()
        {
            BarController.Show(this);
        }
        #endregion
    }
}
