/*
 * Holds the lottery collection page: what can be won and how much of it the player already owns.
 * Awake reads the slots from the container's rows into a list and an id lookup, sets itself as the
 * singleton, and deactivates its object. Each enable, and each call from LotteryBox's info button,
 * recounts owned items per slot and rebuilds the list of slots still missing items. AllGiftCount
 * stays -1 until the first recount.
 */
using System.Collections.Generic;
using RC;
using RC2;
using UnityEngine;
using RoverPart = RC.RoverPart;

public class LotteryCollection : MonoBehaviour
{
    const int SIZE_OF_PULL = 4;
    const int NUMBER_OF_GIFTS_TO_GIVE_RARE_PARTS = 8;
    const int MinimalPrizeCoins = 10000;

    [SerializeField]
    public RC2.Page page;
    [SerializeField]
    private Transform container;

    [Header("Titile")]
    [SerializeField]
    private ShadowTextMesh titleText;
    [SerializeField]
    private ShadowTextMesh descriptionText;
     

    Dictionary<int, XmasPartSlot> idToSlot = new Dictionary<int, XmasPartSlot>();
    List<XmasPartSlot> slots = new List<XmasPartSlot>();
    List<XmasPartSlot> gifts = new List<XmasPartSlot>();

    static LotteryCollection instanceCache;
    public static LotteryCollection Instance
    { get { return RC2Utill.GetInstance(ref instanceCache); } }

    static int allGiftCountCache = -1;
    public static int AllGiftCount
    {
        get
        {
            return allGiftCountCache;
        }
    }

    private int usedPrtOrdEquipmentsCache;
    public int usedPartOrdEquipments
    {
        get
        {
            return usedPrtOrdEquipmentsCache;
        }
    }

    public int giftsCount
    {
        get
        {
            return gifts.Count;
        }
    }

    #region monobe
    void Awake()
    {
        instanceCache = this;
        page.OnComeInStart = onComeInStart;

        // The container holds rows and each row holds slots, so only two levels are read. Adding
        // to idToSlot throws if two slots share an id.
        foreach (Transform slotsRow in container)
        {
            foreach (Transform slotT in slotsRow)
            {
                var slot = slotT.GetComponent<XmasPartSlot>();
                slots.Add(slot);
                idToSlot.Add(slot.id, slot);
            }
        }
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        UpdateView();
        // The preset's NUM placeholder is replaced with the minimum coin prize.
        descriptionText.setText(TextPresets.Get(TextPresets.MINIMAL_PRIZE).Replace(TextPresets.NUM, MinimalPrizeCoins.ToString()));
    }
    #endregion

    public void UpdateView()
    {
        // Every count is cleared first, so repeated calls recalculate from scratch instead of
        // adding up.
        gifts.Clear();
        allGiftCountCache = 0;
        usedPrtOrdEquipmentsCache = 0;

        foreach (var slot in slots)
        {
            if (slot.type == XmasPartSlot.SlotType.Part)
            {
                var partType = (CoreDataShop.PartType)slot.id;
                // Ownership is capped at the slot's capacity. With a capacity of 3, owning 5 parts
                // counts as 3 and the slot is full; owning 1 counts as 1 and the slot stays a
                // gift.
                slot.countOfUserParts = Mathf.Min(slot.count, RoverPart.GamePartData.GetCountOfPart(partType));
                usedPrtOrdEquipmentsCache += slot.countOfUserParts;
                allGiftCountCache += slot.count;
                if (slot.countOfUserParts < slot.count)
                {
                    gifts.Add(slot);
                }
            }
            else
            {
                // Any slot that is not a Part counts as one piece of equipment: owned is 1 if it
                // was bought, otherwise 0 and the slot is a gift.
                if (CoreDataShop.EquipmentWasPurchased(slot.id))
                {
                    slot.countOfUserParts = 1;
                }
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

    void onComeInStart()
    {
        KTplayButtonController.Show(this);
    }
}
