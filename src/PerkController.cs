/*
 * Applies and reverts equipment-based perks on the rover. Awake fills three dictionaries that map
 * equipment ids to private perk methods. While the component is enabled, startPerks runs on each
 * RoverBuilder.OnRoverIsBuilding event and calls the perk for every id found in the values of
 * CoreDataShop.ActiveEquipmentPack. OnDisable calls the matching end perks to undo static flags
 * and the cabin roof. Perks act either on the parts in RoverImpact.AllRoverParts or on static
 * settings in BaseLoot, AudioManager and CoreData.CurrentLevel.
 */
using System.Collections.Generic;
using DG.Tweening;
using RC;
using RC.CarElement;
using UnityEngine;

public class PerkController : MonoBehaviour
{
    /// <summary>
    /// Colour-over-lifetime gradient that both exhaust perks give to the gas particles.
    /// </summary>
    [SerializeField] 
    private Gradient gradient;
    
    /// <summary>
    /// Keys are equipment ids compared with the values of ActiveEquipmentPack. Add throws on a
    /// repeated key, so an id may appear once per dictionary, though one perk may sit under several
    /// ids.
    /// </summary>
    private Dictionary<int, Perk> equipmentStartPerks = new Dictionary<int, Perk>();
    /// <summary>
    /// Perks here run in any game mode; those in equipmentStartPerks run only in Normal and
    /// Tournament.
    /// </summary>
    private Dictionary<int, Perk> equipmentGameModeIndependendStartPerks = new Dictionary<int, Perk>();
    /// <summary>
    /// Undo perks, run from OnDisable, for ids whose start perk sets a static value or raises the
    /// cabin roof; the other ids have no entry.
    /// </summary>
    private Dictionary<int, Perk> equipmentEndPerks = new Dictionary<int, Perk>();
    /// <summary>
    /// Shared signature of all perks: no arguments and no result, so each perk reads and writes the
    /// state it needs directly.
    /// </summary>
    private delegate void Perk();

    
    //HiTech Cockpit Perk  
    private const float HI_TECH_COCKPIT_PERK_COEFF = 10f;
    //HiTech Cockpit Perk  

    //Black Cockpit Perk
    private const float BLACK_COCKPIT_PERK_COEFF = 10f;
    //Black Cockpit Perk

    private void Awake()
    {
        equipmentStartPerks.Add(200, blackCockpitStartPerk);
        equipmentStartPerks.Add(262, starterCockpitPerk);
        equipmentStartPerks.Add(242, carbonCockpitStartPerk);
        equipmentStartPerks.Add(181, hiTechCockpitPerk);
        equipmentStartPerks.Add(95, santaCockpitStartPerk);
        equipmentStartPerks.Add(556, bigFootCockpitPerk);
        equipmentStartPerks.Add(611, halloweenCockpitStartPerk);
        
        // Both 262 and 645 map to starterCockpitPerk, so either id gives the same effect.
        equipmentStartPerks.Add(645, starterCockpitPerk);
        
        
        equipmentGameModeIndependendStartPerks.Add(612, halloweenHelmetPerk);
        
        
        equipmentEndPerks.Add(242, carbonCockpitEndPerk);
        equipmentEndPerks.Add(95, santaCockpitEndPerk);
        equipmentEndPerks.Add(556, bigFootCockpitEndPerk);
    }

    private void OnEnable()
    {
        // Subscribing here ties perks to builds raised while this component is enabled; a build
        // raised while it is disabled gets no perks.
        RoverBuilder.OnRoverIsBuilding += startPerks;
    }


    private void OnDisable()
    {
        RoverBuilder.OnRoverIsBuilding -= startPerks;
        // End perks run for every active id regardless of game mode, so a reset such as CoeffCoins
        // = 1 also happens when the start perk was skipped.
        foreach (var it in CoreDataShop.ActiveEquipmentPack)
        {
            int id = it.Value;
            if (equipmentEndPerks.ContainsKey(id))
            {
                var perk = equipmentEndPerks[id];
                perk();
            }
        }
    }


    private void startPerks()
    {
        foreach (var it in CoreDataShop.ActiveEquipmentPack)
        {
            int id = it.Value;
            if (equipmentGameModeIndependendStartPerks.ContainsKey(id))
            {
                var perk = equipmentGameModeIndependendStartPerks[id];
                perk();
            }
        }
        // Example: outside Normal and Tournament, id 612 still gets its helmet effect above, but
        // id 242 never doubles coins below.
        if(CoreData.gameMode.Id != CoreData.GameModeId.Normal && CoreData.gameMode.Id != CoreData.GameModeId.Tournament)
            return;
        foreach (var it in CoreDataShop.ActiveEquipmentPack)
        {
            int id = it.Value;
            if (equipmentStartPerks.ContainsKey(id))
            {
                var perk = equipmentStartPerks[id];
                perk();
            }
        }
    }

    #region Perks


    /// <summary>
    /// Recolours each exhaust's gas particles with the serialized gradient and buffs the exhaust's
    /// special properties by 10. The colorOverLifetime module writes through to its particle
    /// system, so the local copy needs no reassignment. The white start colour keeps the gradient
    /// untinted.
    /// </summary>
    private void blackCockpitStartPerk()
    {
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if(roverPart.Info.Type != CoreDataShop.PartType.exhaust) continue;
            var part = roverPart.GetComponent<PartSPrBuff>();
            var col = part.GasParticle.colorOverLifetime;
            col.enabled = true;
            col.color = new ParticleSystem.MinMaxGradient(gradient);
            part.GasParticle.startColor = Color.white;
            part.BuffForSpecialProperties(BLACK_COCKPIT_PERK_COEFF);
        }
    }
    
    
    /// <summary>
    /// Gives exactly the same exhaust treatment and coefficient as blackCockpitStartPerk.
    /// </summary>
    private void halloweenCockpitStartPerk()
    {
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if(roverPart.Info.Type != CoreDataShop.PartType.exhaust) continue;
            var part = roverPart.GetComponent<PartSPrBuff>();
            var col = part.GasParticle.colorOverLifetime;
            col.enabled = true;
            col.color = new ParticleSystem.MinMaxGradient(gradient);
            part.GasParticle.startColor = Color.white;
            part.BuffForSpecialProperties(BLACK_COCKPIT_PERK_COEFF);
        }
    }


    /// <summary>
    /// Changes only the first cabin in AllRoverParts and then returns; any later cabin is left
    /// alone.
    /// </summary>
    private void starterCockpitPerk()
    {
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if(roverPart.Info.Type != CoreDataShop.PartType.cabin) continue;
            var part = roverPart.GetComponent<PartSPrCabin>();
            part.EnableSPhGiro = true;
            return;
        }
    }


    /// <summary>
    /// Raises the roof on the first cabin found; bigFootCockpitEndPerk lowers it again on disable.
    /// </summary>
    private void bigFootCockpitPerk()
    { 
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if(roverPart.Info.Type != CoreDataShop.PartType.cabin) continue;
            var part = roverPart.GetComponent<PartSPrCabin>();
            part.roofJoint.SwitchRoof(true);
            return;
        }
    }
    
    
    private void halloweenHelmetPerk()
    {
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if(roverPart.Info.Type != CoreDataShop.PartType.cabin) continue;
            var part = roverPart.GetComponent<PartSPrCabin>();
            part.HeadFireParticles.SetActive(true);
            return;
        }
    }


    /// <summary>
    /// Doubles coin payouts through the static multiplier; carbonCockpitEndPerk sets it back to 1.
    /// </summary>
    private void carbonCockpitStartPerk()
    {
        BaseLoot.CoeffCoins = 2;
    }


    /// <summary>
    /// Buffs every battery-type part by 10, then scales the level's three energy values by 1.1 (10
    /// / 100f is float division, so 0.1). For example, an energy limit of 50 becomes 55. The
    /// scaling compounds if the perk runs again on the same level data.
    /// </summary>
    private void hiTechCockpitPerk()
    {
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            if (roverPart.Info.Type == CoreDataShop.PartType.battery_base || roverPart.Info.Type == CoreDataShop.PartType.battery_accumulator || roverPart.Info.Type == CoreDataShop.PartType.battery_carbon)
            {
                var part = roverPart.GetComponent<PartSPrTank>();
                part.BuffForSpecialProperties(HI_TECH_COCKPIT_PERK_COEFF);
            }
        }
        CoreData.CurrentLevel.energyRealLimit *= (1 + 10 / 100f);
        CoreData.CurrentLevel.energyLimit *= (1 + 10 / 100f);
        CoreData.CurrentLevel.energy *= (1 + 10 / 100f);
    }


    private void santaCockpitStartPerk()
    {
        AudioManager.PlayAnywayFlightFx = true;
    }


    private void carbonCockpitEndPerk()
    {
        BaseLoot.CoeffCoins = 1;
    }
    
    
    private void santaCockpitEndPerk()
    {
        AudioManager.PlayAnywayFlightFx = false;
    }


    private void bigFootCockpitEndPerk()
    { 
        foreach (var roverPart in RoverImpact.AllRoverParts)
        {
            // Skips null entries, which include destroyed Unity objects, because they compare
            // equal to null.
            if(roverPart == null) continue;
            if(roverPart.Info.Type != CoreDataShop.PartType.cabin) continue;
            var part = roverPart.GetComponent<PartSPrCabin>();
            part.roofJoint.SwitchRoof(false);
            return;
        }
    }
    #endregion
}
