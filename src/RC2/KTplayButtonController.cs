/*
 * Moves one shared social button between screens. Show re-parents the controller under the given
 * object at its local x/y origin and activates it; if it was already visible, it briefly leaves a
 * doubler copy at the old spot. Awake hides the controller, doubler and activity flag. OnEnable
 * also hides the inner button and flag and wires its click, which opens a Facebook page unless the
 * main-menu plane generator has scrolling disabled.
 */
using System.Collections;
using RC.UI;
using UnityEngine;

namespace RC2
{
    public class KTplayButtonController : MonoBehaviour
    {
        [SerializeField]
        private SimpleBtn ktButton;

        [SerializeField]
        private Transform doubler;

        [SerializeField]
        private Transform activityAvailableFlag;

        private static KTplayButtonController _instance;

        public static KTplayButtonController Instance
        {
            get { return RC2.RC2Utill.GetInstance(ref _instance); }
        }

        private void Awake()
        {
            _instance = this;
            gameObject.SetActive(false);
            doubler.gameObject.SetActive(false);
            activityAvailableFlag.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            ktButton.gameObject.SetActive(false);
            activityAvailableFlag.gameObject.SetActive(false);
            ktButton.OnButtonClick += OpenKTPlay;
        }

        private void OnDisable()
        {
            ktButton.OnButtonClick -= OpenKTPlay;
        }

        private IEnumerator showDoubler(float duration, Vector3 oldPosition)
        {
            // The doubler is set in world space at the button's previous position, then hidden
            // after duration seconds.
            doubler.transform.position = oldPosition;
            doubler.gameObject.SetActive(true);
            yield return new WaitForSeconds(duration);
            doubler.gameObject.SetActive(false);
        }

        /* Вызывается программно, чтобы вывести кнопку проекта на какой-либо объект
        * в зависимости от контекста.
        */
        public static void Show(MonoBehaviour obj)
        {
            if (Instance == null)
            {
                return;
            }

            KTplayButtonController ktbtnController = Instance;
            if (ktbtnController == null)
            {
                return;
            }

            Vector3 oldPosition;
            oldPosition = ktbtnController.transform.position;

            ktbtnController.transform.parent = obj.transform;
            Vector3 localPosition = ktbtnController.transform.localPosition;
            // Only x and y are zeroed, so the button keeps its local depth.
            localPosition.x = localPosition.y = 0;
            ktbtnController.transform.localPosition = localPosition;

            // The doubler coroutine starts only when the object is already active, that is, when a
            // visible button moves. Unity does not run coroutines started on an inactive object.
            if (ktbtnController.gameObject.activeSelf == true)
            {
                ktbtnController.StartCoroutine(ktbtnController.showDoubler(0.5f, oldPosition));
            }
            ktbtnController.gameObject.SetActive(true);
        }

        private static void OpenKTPlay(object obj)
        {
            if (NewMainMenuPlaneGenerator.Instance != null && NewMainMenuPlaneGenerator.Instance.scrollAllowed == false)
            {
                return;
            }
            Application.OpenURL(URLPresets.Facebook_Page_RoverCraft);
        }

    }
}
