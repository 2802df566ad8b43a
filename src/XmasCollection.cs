/*
 * Tracks a Christmas collection of part and equipment slots found under the container and picks
 * which of them a gift box hands out. UpdateView counts how much of each slot the player already
 * owns, fills the gifts list with slots not yet complete and sets the totals the box label shows.
 * Gifts are drawn from a pull of up to four slot IDs kept in PlayerPrefs; genPull builds it from
 * the gifts list, so UpdateView must have run first. GenGift and CheckGift take IDs out of the
 * pull until one the player still lacks is found. The persisted count of opened boxes decides when
 * rare parts may enter the pull.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using RC;
using RC.UI;
using RC2;
using RoverPart = RC.RoverPart;

public class XmasCollection : MonoBehaviour
{
    /// <summary>
    /// Largest number of IDs in one pull, and the number of draws CheckGift tries.
    /// </summary>
    const int SIZE_OF_PULL = 4;

    // after this many opened boxes the useful rare parts join the useful parts in the pull
    const int NUMBER_OF_GIFTS_TO_GIVE_RARE_PARTS = 8;

    [SerializeField] Page page;
    [SerializeField] Transform container;

    [Header("Titile")]

    [SerializeField] tk2dBaseSprite leftTitileIcon;
    [SerializeField] Vector3 offsetLeftTitileIcon;
    [SerializeField] ShadowTextMesh titleText;
    [SerializeField] tk2dBaseSprite rightTitleIcon;
    [SerializeField] Vector3 offsetRightTitleIcon;

    readonly int[] usefulPartsWithRare    = { 75,
                                              // rare parts
                                              631,
                                              621,
                                              // non rare, but usefull parts
                                              642,
                                              635,
                                              622,
                                              645
                                            };

    readonly int[] usefulPartsWithoutRare = { 642,
                                              635,
                                              622,
                                              645
                                            };

    // key id, value slot
    Dictionary<int, XmasPartSlot> idToSlot = new Dictionary<int, XmasPartSlot>();

    List<XmasPartSlot> slots               = new List<XmasPartSlot>();
    List<XmasPartSlot> gifts               = new List<XmasPartSlot>();

    /// <summary>
    /// Total capacity of the collection, counting each copy a part slot holds; -1 until UpdateView
    /// first runs.
    /// </summary>
    static int allGiftCountCache = -1;
    public static int AllGiftCount
    {
        get { return allGiftCountCache; }
    }

    /// <summary>
    /// -1 means the opened-box count has not been read from PlayerPrefs yet.
    /// </summary>
    static int numberOfGiftsCache = -1;

    static XmasCollection instanceCache;
    public static XmasCollection Instance
    {
        // Resolved through RC2Utill.GetInstance; Awake also sets the cache directly.
        get { return RC2.RC2Utill.GetInstance(ref instanceCache); }
    }

    int usedPrtOrdEquipmentsCache;
    /// <summary>
    /// Number of collection items the player owns, capped per slot.
    /// </summary>
    public int usedPartOrdEquipments
    {
        get { return usedPrtOrdEquipmentsCache; }
    }

    public static int NumberOfGifts
    {

        get
        {
            if (numberOfGiftsCache < 0) {
                numberOfGiftsCache = PlayerPrefs.GetInt("Xmas2016NumberOfOpenedBox", 0);
            }
            return numberOfGiftsCache;
        }
        set
        {
            numberOfGiftsCache = value;
            PlayerPrefs.SetInt("Xmas2016NumberOfOpenedBox", value);
        }
    }

    public int giftsCount
    {
        get { return gifts.Count; }
    }

    List<int > pullCache;
    /// <summary>
    /// Loads the stored array once and regenerates the pull whenever it comes back empty, either on
    /// load or after the last ID is taken. Every assignment writes the whole list back to
    /// PlayerPrefs.
    /// </summary>
    List<int> pull
    {
        get
        {
            if (pullCache == null)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("(16eb3b-0) XmasCollection.pull getter pullCache == null");
                int [] loadedPull = PlayerPrefsX.GetIntArray("Xmas2016Pull");
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("(16eb3b-1) XmasCollection.pull getter loadedPull.Length:" + loadedPull.Length);
                if (loadedPull.Length == 0)
                {
                    pull = genPull();
                }
                else
                {
                    pullCache = new List<int>(loadedPull);
                }
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("(16eb3b-2) XmasCollection.pull getter loadedPull:" + RC2.RC2Utill.DebugArray(loadedPull));
            }
            if (pullCache.Count == 0)
            {
                pull = genPull();
            }
            return pullCache;
        }
        set
        {
            pullCache = value;
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("(16eb3b-3) XmasCollection.pull setter loadedPull:" + RC2.RC2Utill.DebugList(pullCache));
            PlayerPrefsX.SetIntArray("Xmas2016Pull", value.ToArray());
        }
    }

    void Awake()
    {
        instanceCache = this;
        page.OnComeInStart = onComeInStart;

        // Slots sit two levels down: each child of container is a group, and each group child
        // carries an XmasPartSlot. A repeated slot id makes Dictionary.Add throw.
        foreach (Transform t in container)
        {
            foreach (Transform children in t)
            {
                var slot = children.GetComponent<XmasPartSlot>();
                slots.Add(slot);
                idToSlot.Add(slot.id, slot);
            }
        }

        // The collection starts hidden; Instance still works because instanceCache was set first.
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        titleText.setText(TextPresets.Get(TextPresets.XMAS2016_COLLECTION));
        // The icons are placed half the title width either side of centre, so a title 4 units wide
        // puts them at -2 and +2 plus their offsets.
        Vector2 size = titleText.MainMesh.GetEstimatedMeshBoundsForString(titleText.text).size;
        float halfSizeLable = size.x / 2;
        leftTitileIcon.transform.localPosition = Vector3.left * halfSizeLable + offsetLeftTitileIcon;
        rightTitleIcon.transform.localPosition = Vector3.right * halfSizeLable + offsetRightTitleIcon;
    }

    public void UpdateView()
    {
        gifts.Clear();
        allGiftCountCache = 0;
        usedPrtOrdEquipmentsCache = 0;
        foreach (XmasPartSlot slot in slots)
        {
            // collect parts
            if (slot.type == XmasPartSlot.SlotType.Part)
            {
                var type = (CoreDataShop.PartType)slot.id;
                // Ownership is capped at the slot's count: with count 3, owning 5 counts as 3 and
                // the slot is complete, owning 1 counts as 1 and the slot stays a gift.
                slot.countOfUserParts = Mathf.Min(slot.count, RoverPart.GamePartData.GetCountOfPart(type));

                usedPrtOrdEquipmentsCache += slot.countOfUserParts;
                allGiftCountCache += slot.count;
                if (slot.countOfUserParts < slot.count) gifts.Add(slot);
            }
            // collect equipments
            else
            {
                // Equipment slots count as one item, owned or not.
                if (CoreDataShop.EquipmentWasPurchased(slot.id)) slot.countOfUserParts = 1;
                else
                {
                    slot.countOfUserParts = 0;
                    gifts.Add(slot);
                }

                allGiftCountCache++;
                usedPrtOrdEquipmentsCache += slot.countOfUserParts;
            }

            slot.UpdateView();
        }
    }

    List<int> genPull()
    {
        var partsWithRareGifts       = new List<XmasPartSlot>();
        var partsWithoutRareGifts   = new List<XmasPartSlot>();
        var otherGifts               = new List<XmasPartSlot>();

        List<int> pull               = new List<int>();

        // A useful non-rare slot goes into both useful lists; a useful rare slot only into the
        // list that includes rares.
        foreach (var g in gifts)
        {
            if (g.isUseful)
            {
                if (!g.isRare) partsWithoutRareGifts.Add(g);
                partsWithRareGifts.Add(g);
            }
            else otherGifts.Add(g);
        }
        Debug.LogFormat("(5f3290-0) XmasCollection.genPull usefulParts.Count:{0}, usefulPartsAndRareParts.Count:{1}, otherParts:{2}, NumberOfGifts:{3}", partsWithoutRareGifts.Count, partsWithRareGifts.Count, otherGifts.Count, NumberOfGifts);

        // Before 8 opened boxes only non-rare useful slots qualify, unless there are none; after
        // that rare ones join.
        if ((NumberOfGifts >= NUMBER_OF_GIFTS_TO_GIVE_RARE_PARTS) || (partsWithoutRareGifts.Count == 0))
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("(5f3290-1) XmasCollection.genPull NumberOfGifts >= NUMBER_OF_GIFTS_TO_GIVE_RARE_PARTS || usefulParts.Count == 0");
            partsWithoutRareGifts = partsWithRareGifts;
        }

        if (partsWithoutRareGifts.Count > 0)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("(5f3290-2) XmasCollection.genPull usefulParts.Count > 0");
            // One random useful slot is always placed first when any qualifies.
            int randomIndex = UnityEngine.Random.Range(0, partsWithoutRareGifts.Count);
            pull.Add(partsWithoutRareGifts[randomIndex].id);
        }

        // The rest is filled with distinct random other slots, so 1 useful and 5 others give 1
        // useful plus 3 others.
        for (int i = 0, count = Mathf.Min(SIZE_OF_PULL - pull.Count, otherGifts.Count); i < count; ++i)
        {
            int randomIndex = UnityEngine.Random.Range(0, otherGifts.Count);
            pull.Add(otherGifts[randomIndex].id);
            otherGifts.RemoveAt(randomIndex);
        }
        Debug.LogFormat("(5f3290-3) XmasCollection.genPull pull.Count:{0}, usefulParts.Count:{1}", pull.Count, partsWithoutRareGifts.Count);
        // If there were too few others, the pull is topped up with further useful slots until it
        // holds four or they run out.
        while (pull.Count < SIZE_OF_PULL && partsWithoutRareGifts.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, partsWithoutRareGifts.Count);
            pull.Add(partsWithoutRareGifts[randomIndex].id);
            partsWithoutRareGifts.RemoveAt(randomIndex);
        }
        if (SplashDevMenu.isLogDebugInfo) Debug.Log("(5f3290-4) XmasCollection.genPull pull.Count:" + pull.Count);
        return pull;
    }

    public int GenGift()
    {
        if (SplashDevMenu.isLogDebugInfo) Debug.Log("(7d8ec0-0) XmasCollection.GenGift NumberOfGifts:" + NumberOfGifts);
        // The cabin comes first while it is unowned, without touching the pull.
        if (!CoreDataShop.EquipmentWasPurchased(CoreDataShop.XMAS2015_XMAS1_CABIN))
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("(7d8ec0-1) XmasCollection.GenGift EquipmentWasPurchased(CoreDataShop.XMAS2015_XMAS1_CABIN) == true");
            return CoreDataShop.XMAS2015_XMAS1_CABIN;
        }

        var pull = this.pull;
        if (pull.Count == 0)
        {
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("(7d8ec0-3) pull.Count == 0");
            return -1;
        }
        // A random ID is taken and the shortened pull saved at once, so the draw survives a
        // restart.
        int giftIndex = UnityEngine.Random.Range(0, pull.Count);
        int gift = pull[giftIndex];

        pull.RemoveAt(giftIndex);
        this.pull = pull;
        Debug.LogFormat("(7d8ec0-4) giftIndex:{0}, gift:{1}", giftIndex, gift);
        return CheckGift(gift);
    }

    /// <summary>
    /// Returns the ID while it is still wanted: equipment not yet purchased, or a part owned fewer
    /// times than its CountOfParts. Otherwise it draws another ID from the pull, up to four times,
    /// and returns -1 when gift is -1, the pull is empty after regeneration, or every try was
    /// already owned.
    /// </summary>
    public int CheckGift(int gift)
    {
        for (int i = 0; i < SIZE_OF_PULL; ++i)
        {
            if (gift == -1) return -1;
            if (CoreDataShop.AllEquipComplect.ContainsKey(gift))
            {
                if (!CoreDataShop.EquipmentWasPurchased(gift)) return gift;
            }
            else if (CoreDataShop.AllParts.ContainsKey((CoreDataShop.PartType)gift))
            {
                int count = RoverPart.GamePartData.GetCountOfPart((CoreDataShop.PartType)gift);
                var data = CoreDataShop.AllParts[(CoreDataShop.PartType)gift];
                if (count < data.CountOfParts) return gift;
            }
            
            var pull = this.pull;
            if (pull.Count == 0) return -1;
            int giftIndex = UnityEngine.Random.Range(0, pull.Count);
            gift = pull[giftIndex];
            pull.RemoveAt(giftIndex);
            this.pull = pull;
        }
        return -1;
    }

    void onComeInStart()
    {
        // Registered in Awake as the page's OnComeInStart callback.
        BarController.Show(this);
        KTplayButtonController.Show(this);
    }
}
