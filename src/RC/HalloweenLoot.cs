/*
 * Decides what a Halloween loot box gives when activated. While the component is enabled it
 * listens to LootWasActivated, and the handler rolls a weighted outcome from the table for the
 * cached loot type. The outcome then shows a pumpkin icon, releases the bomb, adds coins or grants
 * an unowned Halloween equipment item. When the game is not running, the roll still happens but
 * only the pumpkin icon is shown.
 */
using System.Collections.Generic;
using EazyTools.SoundManager;
using RC.DataItem;
using RC.UI;
using UnityEngine;

namespace RC
{
    public class HalloweenLoot : BaseLoot
    {
        [SerializeField] private Transform bombContainer;
        /// <summary>
        /// Sprite id for the empty-handed result, also used when no equipment is granted.
        /// </summary>
        private readonly int FAKE_PUMKIN_ICON = 324;

        #region halloween box
        private enum TypeOfHalloweenBox
        {
            None,
            Pumpkin,
            Bomb,
            Coins1,
            Coins2,
            Cloth
        }

        /// <summary>
        /// Weights, not percentages: box 1 totals 14, so Pumpkin and Coins1 each win 5 in 14 and
        /// Bomb and Cloth 2 in 14. Box 2 totals 20, with Cloth at 8 in 20. A weight of 0 is never
        /// drawn.
        /// </summary>
        private Dictionary<TypeOfHalloweenBox, int> halloweenBox1 = new Dictionary<TypeOfHalloweenBox, int>
        {
            {TypeOfHalloweenBox.Pumpkin, 5},
            {TypeOfHalloweenBox.Bomb, 2},
            {TypeOfHalloweenBox.Coins1, 5},
            {TypeOfHalloweenBox.Coins2, 0},
            {TypeOfHalloweenBox.Cloth, 2}
        };

        private Dictionary<TypeOfHalloweenBox, int> halloweenBox2 = new Dictionary<TypeOfHalloweenBox, int>
        {
            {TypeOfHalloweenBox.Pumpkin, 5},
            {TypeOfHalloweenBox.Bomb, 2},
            {TypeOfHalloweenBox.Coins1, 0},
            {TypeOfHalloweenBox.Coins2, 5},
            {TypeOfHalloweenBox.Cloth, 8}
        };
        #endregion

        /// <summary>
        /// Paired with OnDisable so the handler is attached only while enabled.
        /// </summary>
        private void OnEnable()
        {
            LootWasActivated += LootWasActivatedAction;
        }

        protected override void Start()
        {
            base.Start();
        }

        private void OnDisable()
        {
            LootWasActivated -= LootWasActivatedAction;
        }
        
        private void LootWasActivatedAction()
        {
            // Loot types other than the two boxes leave None, which matches no case below, so
            // nothing is awarded.
            TypeOfHalloweenBox typeBox = TypeOfHalloweenBox.None;
            switch (lootTypeCash)
            {
                case LootType.HalloweenBox1:
                    typeBox = GetLootType(halloweenBox1);
                    break;
                
                case LootType.HalloweenBox2:
                    typeBox = GetLootType(halloweenBox2);
                    break;
            }
            
            if (SplashDevMenu.isLogDebugInfo) Debug.Log("Halloweenloot.LootWasActivatedAction : LootType: " + lootTypeCash + " boxType: " + typeBox);
            
            if (CoreData.gameState != CoreData.GameState.gameRuning)
            {
                if (SplashDevMenu.isLogDebugInfo) Debug.Log("Halloweenloot.LootWasActivatedAction : GameState: " + CoreData.gameState + " FakeLoot");
                FakePumkin();
                return;
            }
            
            switch (typeBox)
            {
                case TypeOfHalloweenBox.Pumpkin:
                    FakePumkin();
                    break;
                
                case TypeOfHalloweenBox.Bomb:
                    TurnOnBomb();
                    break;
                
                case TypeOfHalloweenBox.Coins1:
                    // Integer Random.Range excludes its upper bound, so Coins1 gives 1 to 5 units
                    // and Coins2 gives 5 to 10.
                    int countOfCoins = Random.Range(1, 6);
                    AddCoins(CoreDataShop.COINS_FOR_HLOOT * countOfCoins);
                    break;
                
                case TypeOfHalloweenBox.Coins2:
                    countOfCoins = Random.Range(5, 11);
                    AddCoins(CoreDataShop.COINS_FOR_HLOOT * countOfCoins);
                    break;
                
                case TypeOfHalloweenBox.Cloth:
                    AddEquipment();
                    break;
            }
        }

        private TypeOfHalloweenBox GetLootType(Dictionary<TypeOfHalloweenBox, int> halloweenBox)
        {
            // Once every Halloween item is owned, Cloth is zeroed in this instance's table for
            // good and the other outcomes become likelier; box 2 then totals 12.
            if (CoreDataShop.AllEquipmentWasPurchased(CoreDataShop.HalloweenEquipment) &&
                halloweenBox.ContainsKey(TypeOfHalloweenBox.Cloth))
            {
                halloweenBox[TypeOfHalloweenBox.Cloth] = 0;
            }

            int summOfCoff = 0;
            foreach (KeyValuePair<TypeOfHalloweenBox, int> pair in halloweenBox)
            {
                summOfCoff += pair.Value;
            }
            
            // point runs from 1 to the total, and subtracting each weight walks the table until
            // point falls inside an entry. Example with box 1 enumerated in written order and
            // point 12: Pumpkin leaves 7, Bomb leaves 5, and Coins1 takes it. A total of 0 gives
            // point 1, nothing matches, and None is returned.
            int point = Random.Range(1, summOfCoff + 1);
            foreach (KeyValuePair<TypeOfHalloweenBox, int> pair in halloweenBox)
            {
                if (point <= pair.Value)
                {
                    return pair.Key;
                }

                point -= pair.Value;
            }
            
            return TypeOfHalloweenBox.None;
        }

        private void AddCoins(int countOfCoins)
        {
            if (CoreData.gameState != CoreData.GameState.gameRuning)
            {
               return;
            }
            
            // Any fraction from the multiplier is dropped by the cast, and the event doubling
            // below applies afterwards.
            countOfCoins = (int) (CoeffCoins * countOfCoins);

            if (GameEventsData.SomeGameEventIsActive)
            {
                DataItem.GameEvent gameEvent = GameEventsData.ActiveGameEvent;
                if (gameEvent.CurrentEventTarget == DataItem.GameEvent.EventTarget.Loots &&
                    gameEvent.CurrentEventType == DataItem.GameEvent.EventType.DoubleCount)
                {
                    countOfCoins = countOfCoins * 2;
                }
            }

            coinsCoutMesh.gameObject.SetActive(true);
            coinsCoutMesh.text = "+" + TextFormatter.FormatNumber(countOfCoins);
            coinsCoutMesh.Commit();
            
            icon.SetSprite(67);
            CoreData.CurrentLevel.addCoin(countOfCoins);
            CoreData.CurrentLevel.totalCoinsCollected += countOfCoins;
        }

        private void FakePumkin()
        {
            icon.SetSprite(FAKE_PUMKIN_ICON);
        }
        
        private void AddEquipment()
        {
            int tryCount = 0;
            int equipmentID = 0;
            // The loop draws at least Count + 1 times, then stops at the first draw not yet
            // purchased; that last draw is the one used.
            do
            {
                int rnd = Random.Range(0, CoreDataShop.HalloweenEquipment.Count);
                equipmentID = CoreDataShop.HalloweenEquipment[rnd];
                tryCount++;
            } while (CoreDataShop.EquipmentWasPurchased(equipmentID) || tryCount <= CoreDataShop.HalloweenEquipment.Count);

            // An id of 0 or a failed purchase falls back to the pumpkin icon.
            if (equipmentID != 0)
            {
                bool isPurchased = CoreDataShop.PurchaseEquipment(equipmentID);
                if (isPurchased)
                {
                    icon.SetSprite(equipmentID);
                    return;
                }
            }
            
            icon.SetSprite(FAKE_PUMKIN_ICON);
        }
        
        /// <summary>
        /// The loot is only made invisible here, not disabled or destroyed.
        /// </summary>
        private void TurnOnBomb()
        {
            icon.color = ColorPresets.TRANSPARENT;
            glow.color = ColorPresets.TRANSPARENT;
            bombContainer.parent = lootTransform.parent;
            bombContainer.position = lootTransform.position;
            bombContainer.gameObject.SetActive(true);
        }
    }
}
