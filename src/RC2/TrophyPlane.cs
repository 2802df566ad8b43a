/*
 * Displays one trophy as a panel whose backgrounds, info text and claim button follow the trophy's
 * state in CoreDataShop.AllTrophies. SetContent stores the ID and calls updateContent, which also
 * runs from OnEnable and on every TrophyActivityManager.TrophyChangedState event. updateContent
 * resets every widget, builds one layout per state and attaches the panel-click or claim handler
 * that state needs. The oldState field remembers the last state drawn, so a move from COMPLETE or
 * NOT_COMPLETE to EMPTY plays claimAnimation instead of jumping straight to the finished layout.
 * Handlers are attached only through the two cached boolean setters, which keep a subscription
 * from being added twice.
 */
using DG.Tweening;
using RC;
using RC.UI;
using System;
using DataItem = RC.DataItem;
using UnityEngine;
using UnityEngine.Events;

namespace RC2
{
    /// <summary>
    /// Trophy panel for the trophy list; the serialized tk2dUIItem supplies the press, release and
    /// click events the panel relays.
    /// </summary>
    [RequireComponent(typeof(tk2dUIItem))]
    public class TrophyPlane : BasePlane
    {
        /// <summary>
        /// Returned through the Border override to BasePlane.
        /// </summary>
        [SerializeField] float border = 0.2f;
        /// <summary>
        /// Seconds for the active background to fade in during claimAnimation.
        /// </summary>
        [SerializeField] float durationBackground = 0.4f;
        /// <summary>
        /// Split in half between the claim button shrinking and the info text growing, so 0.4 gives
        /// 0.2 s for each step.
        /// </summary>
        [SerializeField] float durationText = 0.4f;

        [SerializeField] tk2dSprite iconSprite;
        [SerializeField] ShadowTextMesh titleText;
        [SerializeField] ShadowTextMesh infoText;

        [SerializeField] SimpleBtn claimBtn;
        [SerializeField] tk2dSprite bgInactive;
        [SerializeField] tk2dSprite bgActive;

        [SerializeField] AnimationCurve infoTextCurve;
        [SerializeField] AnimationCurve claimBtnCurve;
        [SerializeField] AnimationCurve bgActiveCurve;

        [SerializeField] tk2dUIItem item;
        [SerializeField] UnityEvent OnUp;
        [SerializeField] UnityEvent OnDown;

        [SerializeField] DOEOpeningClosing showAndHideAnimation;

        /// <summary>
        /// -1 means no trophy is assigned yet, and updateContent does nothing until SetContent sets
        /// a real ID.
        /// </summary>
        int trophyID = -1;

        /// <summary>
        /// State drawn by the previous updateContent call, compared on the next call to tell a
        /// fresh claim from an already-claimed trophy.
        /// </summary>
        DataItem.TrophyData.TrophyState oldState;


        /// <summary>
        /// Each cache mirrors whether its handlers are currently subscribed, so the setters below
        /// can skip repeated sets.
        /// </summary>
        bool isClickEnableCache;
        bool isClaimButtonEnableCache;

        public override float Border { get { return border; } }

        /// <summary>
        /// Write-only switch for panel input: true subscribes the OnDown and OnUp relays and
        /// clickPanel, false removes them. Without the equality check, two true sets in a row would
        /// stack subscriptions and one tap would open a splash twice.
        /// </summary>
        bool isClickEnable
        {
            set
            {
                if (isClickEnableCache == value)
                {
                    return;
                }

                isClickEnableCache = value;

                if (isClickEnableCache)
                {
                    item.OnDown += OnDown.Invoke;
                    item.OnUp += OnUp.Invoke;
                    item.OnClick += clickPanel;

                }
                else
                {
                    item.OnDown -= OnDown.Invoke;
                    item.OnUp -= OnUp.Invoke;
                    item.OnClick -= clickPanel;
                }
            }
        }

        /// <summary>
        /// Write-only switch for claimBtnclick on the claim button, guarded by its cache like
        /// isClickEnable.
        /// </summary>
        bool isClaimButtonEnable
        {
            set
            {
                if (isClaimButtonEnableCache == value)
                {
                    return;
                }

                isClaimButtonEnableCache = value;

                if (isClaimButtonEnableCache)
                {
                    claimBtn.OnButtonClick += claimBtnclick;
                }
                else
                {
                    claimBtn.OnButtonClick -= claimBtnclick;
                }

                // On a panel that is inactive in the hierarchy, the setter calls itself with
                // false, so the handler ends up removed again.
                if (!gameObject.activeInHierarchy)
                {
                    isClaimButtonEnable = false;
                }
            }
        }

        /// <summary>
        /// updateContent's optional int parameter lets it serve directly as the TrophyChangedState
        /// handler; the argument is ignored.
        /// </summary>
        void OnEnable()
        {
            TrophyActivityManager.Instance.TrophyChangedState += updateContent;
            updateContent();
        }

        /// <summary>
        /// Drops the event subscription and both input switches so a hidden panel keeps no
        /// handlers.
        /// </summary>
        void OnDisable()
        {
            TrophyActivityManager.Instance.TrophyChangedState -= updateContent;
            isClickEnable = false;
            isClaimButtonEnable = false;
        }

        public void SetContent(DataItem.TrophyData trData)
        {
            // CheckState is asked of the trophy before updateContent reads its State.
            trophyID = trData.ID;
            if (trophyID != -1 && CoreDataShop.AllTrophies.ContainsKey(trophyID))
            {
                CoreDataShop.AllTrophies[trophyID].CheckState();
            }

            titleText.setText(TextPresets.Get(trData.LocalizationCodeName));

            // The icon sprite is chosen by the trophy ID itself.
            iconSprite.SetSprite(trData.ID);

            updateContent();
        }

        public override void OnEnter()
        {
            showAndHideAnimation.Open();
        }

        public override void OnExit()
        {
            showAndHideAnimation.Close();
        }

        /// <summary>
        /// Turns panel clicks off first, then does nothing for a trophy already EMPTY; otherwise it
        /// calls GetAllPartsAndEquips on the trophy.
        /// </summary>
        void claimBtnclick(object sender)
        {
            isClickEnable = false;
            if (CoreDataShop.AllTrophies[trophyID].State == DataItem.TrophyData.TrophyState.EMPTY)
            {
                return;
            }

            if (CoreDataShop.AllTrophies.ContainsKey(trophyID))
            {
                CoreDataShop.AllTrophies[trophyID].GetAllPartsAndEquips();
            }
        }

        /// <summary>
        /// An EMPTY trophy opens the completion splash and a NOT_COMPLETE one the progress splash;
        /// BLOCKED and COMPLETE taps do nothing.
        /// </summary>
        void clickPanel()
        {

            if (CoreDataShop.AllTrophies.ContainsKey(trophyID))
            {
                if (CoreDataShop.AllTrophies[trophyID].State == DataItem.TrophyData.TrophyState.EMPTY)
                {
                    SplashController.Instance.splashTrophiesComplete.SetContent(trophyID);
                    SplashController.Instance.splashTrophiesComplete.OpenSplash();
                }

                else if (CoreDataShop.AllTrophies[trophyID].State == DataItem.TrophyData.TrophyState.NOT_COMPLETE)
                {
                    SplashController.Instance.splashTrophies.SetContent(trophyID);
                    SplashController.Instance.splashTrophies.OpenSplash();
                }
            }
        }

        void changeGameObjectState()
        {
            bgInactive.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns early without a trophy or while inactive; an inactive panel is redrawn by the
        /// next OnEnable.
        /// </summary>
        void updateContent(int a = -1)
        {
            if (trophyID == -1 || !gameObject.activeInHierarchy)
            {
                return;
            }



            if (CoreDataShop.AllTrophies.ContainsKey(trophyID))
            {

                if (SplashDevMenu.isLogDebugInfo) Debug.Log("TrophyPlane.UpdateConten : " + CoreDataShop.AllTrophies[trophyID].State);

                // Everything is hidden, scales and colour reset and both handlers detached, so
                // each case below only switches on what its state needs.
                infoText.gameObject.SetActive(false);
                claimBtn.gameObject.SetActive(false);
                bgActive.gameObject.SetActive(false);
                bgInactive.gameObject.SetActive(false);
                infoText.transform.localScale = Vector3.one;
                claimBtn.transform.localScale = Vector3.one;
                bgInactive.color = ColorPresets.NORMAL;
                isClaimButtonEnable = false;
                isClickEnable = false;



                switch (CoreDataShop.AllTrophies[trophyID].State)
                {
                    // BLOCKED shows only the active background; panel clicks stay off.
                    case DataItem.TrophyData.TrophyState.BLOCKED:
                        infoText.setText(TextPresets.Get(TextPresets.Blocked));
                        bgActive.gameObject.SetActive(true);

                        break;
                    // COMPLETE shows the claim button and its handler, with panel clicks left off.
                    case DataItem.TrophyData.TrophyState.COMPLETE:
                        bgInactive.gameObject.SetActive(true);
                        claimBtn.gameObject.SetActive(true);
                        claimBtn.SetText(TextPresets.Get(TextPresets.Claim), 0.65f);
                        isClaimButtonEnable = true;
                        break;
                    case DataItem.TrophyData.TrophyState.EMPTY:
                        // A previous state of COMPLETE or NOT_COMPLETE means the trophy was
                        // claimed since the last draw, so the claim is animated.
                        if (oldState == DataItem.TrophyData.TrophyState.COMPLETE || oldState == DataItem.TrophyData.TrophyState.NOT_COMPLETE)
                        {
                            claimAnimation();
                            // For trophy 561 a fresh claim also reports the ViewFromAbove
                            // achievement with 100 through GameCenterSDK.
                            if (trophyID == 561) RC.SDK.GameCenterSDK.SetAchievements(100, CoreDataSocial.Achievements.ViewFromAbove);
                        }
                        else
                        {
                            // Already-claimed trophy: Done text, and a tap opens the completion
                            // splash.
                            bgActive.gameObject.SetActive(true);
                            infoText.gameObject.SetActive(true);
                            infoText.setText(TextPresets.Get(TextPresets.Done));
                            isClickEnable = true;
                        }
                        break;
                    case DataItem.TrophyData.TrophyState.NOT_COMPLETE:
                        bgInactive.gameObject.SetActive(true);
                        infoText.gameObject.SetActive(true);
                        // Progress such as 3/5 is built from the completed task count and the size
                        // of TaskList.
                        string tt = CoreDataShop.AllTrophies[trophyID].GetCountCompletedTask().ToString() + "/" + CoreDataShop.AllTrophies[trophyID].TaskList.Count.ToString();
                        infoText.setText(TextPresets.Get(TextPresets.Progress) + ": " + tt);
                        isClickEnable = true;
                        break;
                }
                // Stored after the switch, so during a claim animation oldState is already EMPTY.
                oldState = CoreDataShop.AllTrophies[trophyID].State;
            }
        }

        /// <summary>
        /// Shows the inactive background, then fades the active one in over it. When the fade
        /// completes, updateContent runs again; as oldState is now EMPTY it takes the plain EMPTY
        /// branch and draws the final Done layout.
        /// </summary>
        void claimAnimation()
        {
            bgInactive.gameObject.SetActive(true);

            infoText.gameObject.SetActive(false);
            infoText.transform.localScale = Vector3.one;
            infoText.MainMesh.color = ColorPresets.NORMAL;
            infoText.setText(TextPresets.Get(TextPresets.Done));



            if (claimBtn.gameObject.activeSelf)
            {
                claimBtn.transform.localScale = Vector3.one;
                // The button shrinks to zero over half of durationText; only then is it hidden and
                // the info text revealed.
                claimBtn.transform.DOScale(0, durationText / 2).SetEase(claimBtnCurve).OnComplete(() =>
                {
                    claimBtn.gameObject.SetActive(false);
                    infoText.gameObject.SetActive(true);
                    // From() makes the tween start at scale 0 and grow back to the current scale
                    // of one.
                    infoText.transform.DOScale(0, durationText / 2).SetEase(infoTextCurve).From();
                });
            }

            bgActive.gameObject.SetActive(true);
            // Starting fully transparent is what lets DOFade to 1 appear as a fade-in.
            bgActive.color = ColorPresets.TRANSPARENT;
            bgActive.DOFade(1, durationBackground).SetEase(bgActiveCurve).OnComplete(() =>
            {
                bgInactive.gameObject.SetActive(false);
                updateContent();
            });
        }
    }
}
