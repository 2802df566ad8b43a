/*
 * Moves the main menu camera between pages and keeps a stack of the page ids left behind, so Back
 * can return along the same path. All navigation is static: Awake copies the inspector settings
 * and this component into static fields that the static methods read, so a PageController must
 * have woken before any navigation call. goToPage makes the target current, fires the pages' start
 * callbacks, and starts a DOTween camera move plus a coroutine. After the duration, that coroutine
 * ends the transition and fires the leave and arrive callbacks. While a transition runs,
 * MoveToPageFunc and GoBackFunc do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC;
using RC.UI;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// Класс, отвечающий за пераключение страниц (между Main Menu и остальными страницами). <br/>
    /// Хранит стек посещённых страниц и перемещает камеру к выбранной странице.  <br/>
    /// </summary>
    [AddComponentMenu("RC2/PageController")]
    public class PageController : MonoBehaviour
    {
        [SerializeField] Transform mainMenuCameraTransform;
        [SerializeField] float duration = 0.5f;

        [SerializeField] Ease easeType;
        [SerializeField] AnimationCurve easeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

        [SerializeField] DOEOpeningClosing openAnimation;

        /// <summary>
        /// Handlers run when the component is enabled and each time the camera zoom factor changes.
        /// </summary>
        public static event Action UpdatePosition
        {
            add
            {
                updatePosition += value;
            }
            remove
            {
                updatePosition -= value;
            }
        }

        static Transform MainMenuCameraTransform;
        static float durationStatic;
        static Ease easeTypeStatic;
                
        static AnimationCurve easeCurveStatic;
        static DOEOpeningClosing openAnimationStatic;

        static Coroutine monitorСompletionCoroutine;

        static MonoBehaviour sourceCoroutine;

        /// <summary>
        /// Starts with an empty handler so updateAllPages can invoke it without a null check.
        /// </summary>
        static Action updatePosition = ()=> { };

        static Pages.Id currentPageCache = Pages.Id.None;
        public static Pages.Id CurrentPage
        {
            get { return currentPageCache;}
            private set { currentPageCache = value; }
        }

        static bool canShowOffers = false;
        public static bool CanShowOffers
        {
            get
            {
                return canShowOffers;
            }
            private set
            {
                canShowOffers = value;
            }
        }

        /// <summary>
        /// False from the start of a camera move until the monitoring coroutine ends it. OnDisable
        /// sets it back to true so a stopped coroutine cannot leave navigation blocked.
        /// </summary>
        static bool isComplateCache = true;
        static Action onCompleteAction;
        public static bool IsComplate { get { return isComplateCache; } }

        static Tweener cameraMoveAnimationCache;
        static Tweener cameraMoveAnimation
        {
            get
            {
                return cameraMoveAnimationCache;
            }
            // If the old tween has not finished, any pending onCompleteAction runs first; then the
            // old tween is killed, so only one camera move runs at a time. The new value must not
            // be null, because the ease is applied to it at once: the AnimationCurve when easeType
            // is INTERNAL_Custom, otherwise the chosen ease.
            set
            {
                if (cameraMoveAnimationCache != null)
                {
                    if (!cameraMoveAnimation.IsComplete() && onCompleteAction != null)
                    {
                        onCompleteAction.Invoke();
                        onCompleteAction = null;
                    }
                    cameraMoveAnimationCache.Kill();
                }
                cameraMoveAnimationCache = value;

                if (easeTypeStatic == Ease.INTERNAL_Custom)
                {
                    cameraMoveAnimationCache.SetEase(easeCurveStatic);
                }
                else
                {
                    cameraMoveAnimationCache.SetEase(easeTypeStatic);
                }
            }
        }

        static Stack<Pages.Id> pageStack = new Stack<Pages.Id>();


        /// <summary>
        /// A later Awake on another instance overwrites these shared settings.
        /// </summary>
        void Awake()
        {
            MainMenuCameraTransform = mainMenuCameraTransform;
            durationStatic = duration;
            easeTypeStatic = easeType;

            easeCurveStatic = easeCurve;
            openAnimationStatic = openAnimation;

            sourceCoroutine = this;
        }
        void OnEnable()
        {
            CameraConfig.OnCameraZoomFactorChanged += updateAllPages;
            updateAllPages();
        }

        private void updateAllPages()
        {
            updatePosition();
        }

        void OnDisable()
        {
            isComplateCache = true;
            if(monitorСompletionCoroutine != null)
            {
                StopCoroutine(monitorСompletionCoroutine);
                monitorСompletionCoroutine = null;
            }
            CameraConfig.OnCameraZoomFactorChanged -= updateAllPages;
        }

        //для кнопок
        public void GoBackMethod()
        {
            GoBackFunc();
        }

        public void MoveToPageMethod(Page page)
        {
            MoveToPageFunc(page);
        }
        public void MoveToPageById(Pages.Id id)
        {
            Page page = Pages.Get(id);
            MoveToPageFunc(page);
        }

        //для вызова со сторонних скриптов
        public static bool PageStackIsClean()
        {
            if (pageStack.Count <= 0)
            {
                return true;
            }
            return false; 
        }

        public static void MoveToPageByIdFunc(Pages.Id id)
        {
            Page page = Pages.Get(id);
            MoveToPageFunc(page);
        }
        public static void MoveToPageFunc(Page page)
        {
            // A request made during a transition is dropped, not queued. The current id is pushed
            // even when it is None; GoBackFunc later pops that None, finds no page and returns
            // without moving.
            if (!isComplateCache) { return; }
            Debug.LogFormat("PageController.MoveToPageFunc ((7fa8c-1e9eac) : page.PageId:{0}, stack : {1}", page.PageId.ToString(), pageStackToString);
            pageStack.Push(CurrentPage);
            goToPage(page);
        }

        static string pageStackToString
        {
            get
            {
                // Always empty, so the stack part of the log lines stays blank.
                return string.Empty;
            }
        }
        
        public static void GoBackFunc()
        {
            if (!isComplateCache || pageStack.Count <=0 ) { return; }
            
            //даже если в стэке есть страницы может быть состояние, когда пользователь никуда не может Вернуться (это для клавиши Назад).
            Page page = Pages.Get(CurrentPage);
            // The current id must resolve to a Page, since LockBack is read from it without a null
            // check.
            if (page.LockBack)
            {
                return;
            }

            Debug.LogFormat("PageController.GoBackFunc ((7fa8c-1e9eac) : stack : {0}", pageStackToString);
            
            // The entry is popped before the null check, so an id without a page is used up
            // anyway. goToPage does not push, so each step back shrinks the stack by one.
            Pages.Id pageId = pageStack.Pop();
            Page previousPage = Pages.Get(pageId);
            if (previousPage == null)
            {
                return;
            }

            goToPage(previousPage);
        }

        public static void SetFisrtPage(Page page)
        {
            CurrentPage = page.PageId;
            CanShowOffers = page.CanShowOffers;
            Debug.LogFormat("PageController.SetFisrtPage  ((7fa8c-6f2afe) : page.PageId : {0}, stack : {1}", page.PageId, pageStackToString);            
        }

        /// <summary>
        /// Unlike MoveToPageFunc, this only updates the stack and the current page. There is no
        /// camera move, no callbacks and no transition lock.
        /// </summary>
        public static void NextPage(Page newCurrentPage)
        {
            pageStack.Push(CurrentPage);
            setCurrentPage(newCurrentPage);
            Debug.LogFormat("PageController.NextPage ((7fa8c-80b53) : newCurrentPage.PageId : {0}, stack : {1}", newCurrentPage.PageId, pageStackToString);
        }

        //переход на страницу, на которой уже были
        public static void ReopenPage()
        {
            Page page = Pages.Get(CurrentPage);

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PageController.ReopenPage ((7fa8c-530218) :  currentPage " + CurrentPage.ToString());
            }

            if (page == null)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PageController.ReopenPage ((7fa8c-530218) : page : null");
                }
                return;
            }

            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PageController.ReopenPage ((7fa8c-530218) : page.PagePosition : " + page.PagePosition);
            }

            // The camera is placed at once rather than tweened, and no transition lock or leave
            // callback is involved.
            Page.SetPagePosition(MainMenuCameraTransform, page.PagePosition);// переносем камеру в стартовую позицию страницы
            page.CameraComesToPageStart();
        }

        public static void Open()
        {
            openAnimationStatic.Open();
        }

        public static void CompleteOpen()
        {
            openAnimationStatic.CompleteOpen();
        }

        public static void ClearStack()
        {
            if (SplashDevMenu.isLogDebugInfo)
            {
                Debug.Log("PageController.ClearStack ((7fa8c-60a0d9) : Stack is empty");
            }
            pageStack.Clear();
        }

        static void cameraMoveAnimationTweener(Vector3 newPositionOfCamera)
        {
            // Assigning through the property kills any previous tween and applies the ease. The
            // move is in world space over durationStatic seconds.
            cameraMoveAnimation = MainMenuCameraTransform.DOMove(newPositionOfCamera, durationStatic);
        }

        //переходит на страницу и запускает перемещение камеры к ней
        static void goToPage(Page newCurrentPage) 
        {
            // The order is: set the new current page, call CameraComesToPageStart on it, then
            // OnGoOutStart on the old page (null when the current id was None), then start the
            // monitoring coroutine, then the tween.
            Page oldPage = setCurrentPage(newCurrentPage);
            newCurrentPage.CameraComesToPageStart();
            if (oldPage != null)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PageController.goToPage ((7fa8c-27e5c2) : OnGoOutStart " + oldPage.PageId);
                }
                oldPage.OnGoOutStart.Invoke();
            }
            // StartCoroutine runs monitorCompletion up to its first yield before this assignment,
            // so inside it the field still holds the previous monitor, which it stops.
            monitorСompletionCoroutine = sourceCoroutine.StartCoroutine(monitorCompletion(oldPage, newCurrentPage));
            Vector3 pos = newCurrentPage.transform.position;
            // Only x and y come from the page; z keeps the camera's local z.
            pos.z = MainMenuCameraTransform.localPosition.z;
            cameraMoveAnimationTweener(pos); //передаем куда двигать камеру.
        }

        static Page setCurrentPage(Page page)
        {
            Page oldPage = null;
            if (CurrentPage != Pages.Id.None)
            {
                oldPage = Pages.Get(CurrentPage);
            }
            CurrentPage = page.PageId;
            CanShowOffers = page.CanShowOffers;
            return oldPage;
        }

        static IEnumerator monitorCompletion(Page current, Page target)
        {
            if (monitorСompletionCoroutine != null)
            {
                sourceCoroutine.StopCoroutine(monitorСompletionCoroutine);
                monitorСompletionCoroutine = null;
            }
            isComplateCache = false;

            // With the field's default duration of 0.5, the wait is 0.49 seconds.
            yield return new WaitForSeconds(durationStatic - 0.01f);//чтобы запустился после DOTween callback

            isComplateCache = true;
            monitorСompletionCoroutine = null;

            // The old page gets CameraGoOutFromePage only after the wait, and the new page's
            // OnComeInEnd runs last.
            if (current != null)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PageController.monitorCompletion  ((7fa8c-7f0eff) : CameraGoOutFromePage()" + target.PageId);
                }
                current.CameraGoOutFromePage();
            }

            if (target != null)
            {
                if (SplashDevMenu.isLogDebugInfo)
                {
                    Debug.Log("PageController.monitorCompletion  ((7fa8c-7f0eff) : OnComeInEnd " + target.PageId);
                }
                target.OnComeInEnd.Invoke();
            }            
        }
    }
}
