using System;
using System.Collections;
using System.Collections.Generic;
using RC;
using RC.CarElement;
using RC.Currency;
using RC.DataItem;
using UnityEngine;

/// <summary>
/// A pickup on the track. A working rover part entering its trigger during the run picks it:
/// the reward goes to the current level, the pickup shows it for a moment and hides. Batteries
/// come back when a run restarts from a checkpoint.
/// </summary>
public class BaseLoot : GlowLoot
{
    private const float HIDE_DELAY = 1f;

    public enum LootType
    {
        Battary,
        DropBox,
        Money01,
        Money03,
        Money05,
        Pumpkin,
        Token,
        HalloweenBox1,
        HalloweenBox2
    }

    /// <summary>
    /// (lootOnFocus, regionIsActive, loot): the loot came on or went off the screen.
    /// </summary>
    public static Action<bool, bool, BaseLoot> LootVisibilityChanged = (lootOnFocus, regionIsActive, loot) => { };

    /// <summary>
    /// (regionIsActive, lootOnFocus, loot): the rover entered or left the loot's indication region.
    /// </summary>
    public static Action<bool, bool, BaseLoot> VisibleRegionAction = (regionIsActive, lootOnFocus, loot) => { };

    /// <summary>
    /// Multiplies the coins of every pickup (perks set 2).
    /// </summary>
    public static float CoeffCoins = 1f;

    private static bool enableLoot = true;
    private static readonly List<BaseLoot> allLoots = new List<BaseLoot>();

    /// <summary>
    /// Off while a pause or level-end splash is open: nothing can be picked then.
    /// </summary>
    public static bool EnableLoot
    {
        set { enableLoot = value; }
    }

    public LootType lootType;

    [SerializeField] protected tk2dSprite icon;
    [SerializeField] protected tk2dTextMesh coinsCoutMesh;

    /// <summary>
    /// The type the loot had at Start.
    /// </summary>
    protected LootType lootTypeCash;

    /// <summary>
    /// Raised when this loot is picked, after the base reward.
    /// </summary>
    protected Action LootWasActivated = () => { };

    private Transform lootTransformCache;
    private Color iconColor = Color.white;
    private bool wasPicked;
    private bool onFocus;
    private bool regionIsActive;

    public Transform lootTransform
    {
        get
        {
            if (lootTransformCache == null)
                lootTransformCache = transform;
            return lootTransformCache;
        }
    }

    protected virtual void Start()
    {
        lootTypeCash = lootType;
        if (icon != null)
            iconColor = icon.color;
        if (coinsCoutMesh != null)
            coinsCoutMesh.gameObject.SetActive(false);
        if (!allLoots.Contains(this))
            allLoots.Add(this);
    }

    private void OnDestroy()
    {
        allLoots.Remove(this);
    }

    /// <summary>
    /// Brings back every picked loot of this type.
    /// </summary>
    public static void ActivateLootsOfType(LootType type)
    {
        foreach (BaseLoot loot in allLoots)
        {
            if (loot == null || loot.lootTypeCash != type)
                continue;
            loot.StopAllCoroutines();
            loot.wasPicked = false;
            if (loot.icon != null)
                loot.icon.color = loot.iconColor;
            if (loot.coinsCoutMesh != null)
                loot.coinsCoutMesh.gameObject.SetActive(false);
            loot.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called by the battery indication region around this loot.
    /// </summary>
    internal void SetRegionActive(bool active)
    {
        regionIsActive = active;
        VisibleRegionAction(regionIsActive, onFocus, this);
    }

    /// <summary>
    /// Whether the loot is on screen, followed with the main camera.
    /// </summary>
    private void Update()
    {
        Camera camera = Camera.main;
        if (camera == null)
            return;
        Vector3 v = camera.WorldToViewportPoint(lootTransform.position);
        bool visible = v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        if (visible != onFocus)
        {
            onFocus = visible;
            LootVisibilityChanged(onFocus, regionIsActive, this);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (wasPicked || !enableLoot || CoreData.CurrentLevel == null)
            return;
        // A battery can still be reached while the rover rolls on an empty tank.
        bool running = CoreData.gameState == CoreData.GameState.gameRuning ||
                       (lootTypeCash == LootType.Battary && CoreData.gameState == CoreData.GameState.fuelEmpty);
        if (!running)
            return;
        Part part = other.GetComponentInParent<Part>();
        if (part == null || !part.Properties.SpecialPhysics.PartIsEnable)
            return;

        wasPicked = true;
        giveReward();
        AudioManager.PlayLootFx(lootTypeCash);
        LootWasActivated();
        StartCoroutine(hideAfterShow());
    }

    private void giveReward()
    {
        var level = CoreData.CurrentLevel;
        switch (lootTypeCash)
        {
            case LootType.Battary:
                level.energy = level.energyRealLimit;
                level.countOfRefuel++;
                level.totalJerrycansCollected++;
                // The battery is gone, so its indication ends.
                SetRegionActive(false);
                if (CoreData.gameState == CoreData.GameState.fuelEmpty && level.energy > 0f &&
                    !SplashController.Instance.HasOpenedSplases)
                {
                    CoreData.gameState = CoreData.GameState.returnToGame;
                }
                break;
            case LootType.DropBox:
                level.countOfBox++;
                addCoins(CoreDataShop.CoinsInDropBox);
                break;
            case LootType.Money01:
            case LootType.Money03:
            case LootType.Money05:
                addCoins(CoreDataShop.LootCoins[lootTypeCash]);
                break;
            case LootType.Pumpkin:
                level.addCandy(1);
                break;
            case LootType.Token:
                level.addCurrency(new CurrencyItem(1, CurrencyType.TOKENS));
                break;
        }
    }

    /// <summary>
    /// Scaled by CoeffCoins and doubled by an active loot event, as the Halloween boxes do.
    /// </summary>
    private void addCoins(int coins)
    {
        coins = (int)(CoeffCoins * coins);
        if (GameEventsData.SomeGameEventIsActive)
        {
            GameEvent gameEvent = GameEventsData.ActiveGameEvent;
            if (gameEvent.CurrentEventTarget == GameEvent.EventTarget.Loots &&
                gameEvent.CurrentEventType == GameEvent.EventType.DoubleCount)
            {
                coins *= 2;
            }
        }
        CoreData.CurrentLevel.addCoin(coins);
        CoreData.CurrentLevel.totalCoinsCollected += coins;

        if (coinsCoutMesh != null)
        {
            coinsCoutMesh.gameObject.SetActive(true);
            coinsCoutMesh.text = "+" + TextFormatter.FormatNumber(coins);
            coinsCoutMesh.Commit();
        }
    }

    private IEnumerator hideAfterShow()
    {
        yield return new WaitForSeconds(HIDE_DELAY);
        gameObject.SetActive(false);
    }
}
