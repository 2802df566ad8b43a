/*
 * Sends the player from this page to the lottery page in three ways: a button click, dragging the
 * scroll area past its midpoint, or automatically once no roulette spins remain. Each route first
 * checks LotteryPoolData.LotteryEnabled. Handlers are attached in OnEnable and detached in
 * OnDisable in matching pairs, so a disabled switcher reacts to nothing.
 */
using UnityEngine;
using System.Collections;
using RC2;
using RC;
using RC.Level;
using RC.UI;
using RC.MiniGame;

public class MinigamesSwitcher : MonoBehaviour {
    [SerializeField]
    private SimpleBtn btn;
    [SerializeField]
    private Page roulettePage;
    [SerializeField]
    private Page lotteryPage;
    [SerializeField]
    private tk2dUIScrollableArea area;

	// Use this for initialization
	void Awake () {
        // Awake runs once per component, so the device offset is subtracted a single time rather
        // than on every enable.
        btn.transform.localPosition -= CameraConfig.GetDeviceOffset;
	}
	
    private void OnEnable() {
        area.DestValue = 0;
        area.Value = 0;
        btn.OnButtonClick += btnClickAction;
        area.OnScroll += OnScrollAction;
        CoreData.OnSpinsAvailableChanged += onSpinsAvailableChanged;

        if(!LotteryPoolData.LotteryEnabled) {
            btn.gameObject.SetActive(false);
        }
    }

    private void OnDisable() {
        btn.OnButtonClick -= btnClickAction;
        area.OnScroll -= OnScrollAction;
        CoreData.OnSpinsAvailableChanged -= onSpinsAvailableChanged;
    }

    private void Start() {
        StartCoroutine(CheckRouletteSpins());        
        // Start follows only the first OnEnable, so this 50 percent position overrides the zero
        // reset just once; setting it without an event keeps OnScrollAction from firing.
        area.SetScrollPercentWithoutEvent(50);
    }

    private void OnScrollAction(object sender) {
        if(!LotteryPoolData.LotteryEnabled) return;

        // A value above 0.5 means the area was dragged past its middle, e.g. 0.6 navigates and 0.5
        // does not.
        if (area.Value > 0.5f) {
            PageController.MoveToPageFunc(Pages.Instance.Lottery);
        }
    }

    private void onComeInStart() {
        BarController.Show(this);
        KTplayButtonController.Show(this);
    }
    
    private void btnClickAction(object sender) {
        if(!LotteryPoolData.LotteryEnabled) return;

        PageController.MoveToPageFunc(Pages.Instance.Lottery);
    }

    private void DisableLottery() {
        btn.gameObject.SetActive(false);
        this.area.gameObject.SetActive(false);
    }

    private void onSpinsAvailableChanged() {
        StartCoroutine(CheckRouletteSpins());
    }

    IEnumerator CheckRouletteSpins() {
        // Does nothing unless spins are exactly zero; otherwise it polls every frame until the
        // minigames status becomes Unavailable, then waits two seconds before switching pages.
        if (LotteryPoolData.LotteryEnabled && CoreData.SpinsAvailable == 0) {
            while (MiniGames.instance.status != MiniGames.Statuses.Unavailable) {
                yield return null;
            }
            yield return new WaitForSeconds(2);
            PageController.MoveToPageFunc(Pages.Instance.Lottery);
        }        
    }
}
