/*
 * Adds a tank's capacity to the current level's energy when the part is enabled and takes it back
 * when the part is disabled. Enabling raises energyLimit, energyRealLimit and energy by the
 * capacity and sets WasCalculate on the properties component. Disabling acts only while a level
 * exists and that flag is set, then clears the flag, so each removal pairs with one earlier
 * addition.
 */
namespace RC.CarElement
{
    using UnityEngine;

    /// <summary>
    /// Physics of tank part.
    /// </summary>
    public class PartSPhTank : PartSpecialPhysics
    {
        [SerializeField]
        private PartSPrTank partSPrTank;
        protected override void MakePartEnable()
        {
            base.MakePartEnable();
            var bonus = partSPrTank.Properties.Capacity;
            CoreData.CurrentLevel.energyLimit += bonus;
            CoreData.CurrentLevel.energyRealLimit += bonus;
            CoreData.CurrentLevel.energy += bonus;
            partSPrTank.WasCalculate = true;
        }
        protected override void MakePartDisable()
        {
            base.MakePartDisable();

            if (CoreData.CurrentLevel != null && partSPrTank.WasCalculate)
            {
                var bonus = partSPrTank.Properties.Capacity;
                var battery = RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_base)
                            + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_accumulator)
                            + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_starterpack)
                            + RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.battery_carbon);
                if (battery == 0)
                {
                    CoreData.CurrentLevel.energy = 0f;
                }
                else
                {
                    // Removes the tank's share of the stored energy: with energy 50, capacity 20
                    // and energyRealLimit 100, energy drops by 50 * 20 / 100 = 10 to 40.
                    CoreData.CurrentLevel.energy -= CoreData.CurrentLevel.energy * ((float) bonus / CoreData.CurrentLevel.energyRealLimit);
                }
                CoreData.CurrentLevel.energyRealLimit -= bonus;
                // Once the real limit shrinks, energy is capped to it so it cannot sit above the
                // new limit.
                CoreData.CurrentLevel.energy = Mathf.Min(CoreData.CurrentLevel.energy, CoreData.CurrentLevel.energyRealLimit);
                partSPrTank.WasCalculate = false;
            }
        }
    }
}
