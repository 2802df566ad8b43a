/*
 * One level button in the Christmas event grid. SetContent reads a level's completion status and
 * id from the GameModeSpecialEvent tables. UpdateView shows the reward and the completed icon, and
 * enables input only for an uncompleted level that has an id. A click writes the level into the
 * special event game mode, switches to the game scene and sets a fresh LevelParam.
 */
using DG.Tweening;
using RC;
using RC.Level;
using RC2;
using UnityEngine;

public class XmasLevel : MonoBehaviour
{
	[SerializeField]
	private tk2dUIItem item;
	[SerializeField]
	private GameObject completeIcon;
	[SerializeField]
	private ShadowTextMesh text;
	[SerializeField]
	private Transform animationObject;

	private int levelId = -1;
	private int levelIndex = -1;
	private bool isUsed;
	private int reward;
	private bool buttonEnableCache;

	private Tween animationTweenCache;

	private bool buttonEnable
	{
		get
		{
			return this.buttonEnableCache;
		}
		set
		{
			// The equality check keeps OnUp, OnDown and OnClick from being added twice.
			if(this.buttonEnableCache == value)
			{
				return;
			}
			this.buttonEnableCache = value;
			if(value)
			{
				this.item.OnUp += this.onUp;
				this.item.OnDown += this.onDown;
				this.item.OnClick += this.onClick;
			}
			else
			{
				this.item.OnUp -= this.onUp;
				this.item.OnDown -= this.onDown;
				this.item.OnClick -= this.onClick;
			}
		}
	}

	private Tween animationTween
	{
		set
		{
			DOEAnimation.SetTween(ref this.animationTweenCache, value);
		}
	}

	private void OnEnable()
	{
		this.UpdateView();
	}

	private void OnDisable()
	{
		// Dropping input on disable removes the item handlers; UpdateView in OnEnable adds them
		// back if the level is still playable.
		this.buttonEnable = false;
	}

	public void SetContent(int reward, int index)
	{
		// Index -1 marks an empty slot, which is treated as used and has no level id.
		if(index >= 0)
		{
			this.isUsed = GameModeSpecialEvent.LevelsStatus[index] == ChallengeData.ChallengeStatus.COMPLETED;
			this.levelId = GameModeSpecialEvent.LEVELS_ID[index];
		}
		else
		{
			this.isUsed = true;
			this.levelId = -1;
		}
		this.levelIndex = index;
		this.reward = reward;
		this.UpdateView();
	}

	public void UpdateView()
	{
		this.completeIcon.SetActive(this.isUsed);
		this.text.setText("+" + this.reward);
		this.buttonEnable = !this.isUsed && this.levelId >= 0;
	}

	private void onDown()
	{
		// A press resets the scale to 1, then scales up to 1.1 over 0.1 s; a release scales back
		// to 1.
		this.animationObject.localScale = Vector3.one;
		this.animationTween = this.animationObject.DOScale(1.1f, 0.1f);
	}

	private void onUp()
	{
		this.animationTween = this.animationObject.DOScale(1f, 0.1f);
	}

	private void onClick()
	{
		GameModeSpecialEvent gm = CoreData.GameModes.SpecialEvent;
		gm.levelId = this.levelId;
		gm.levelIndex = this.levelIndex;
		gm.levelReward = this.reward;
		CoreData.gameMode = gm;

		SceneSwitcher.SwitchToScene(SceneSwitcher.Scene.Game, this);

		LevelParam lvlparam = new LevelParam();
		CoreData.CurrentLevel = lvlparam;
		lvlparam.levelID = 1;
		lvlparam.recordMileage = 0;
		lvlparam.recordFlightTime = 0f;
		lvlparam.userLevel = 0;
	}
}
