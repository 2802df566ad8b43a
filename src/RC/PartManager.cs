/*
 * Keeps the part prefabs assigned in the inspector in a lookup by part type and answers prefab,
 * property and cockpit mass-limit queries. Awake fills the lookup and then registers the loaded
 * types in the shared GamePartData tables, so callers should query it only after Awake has run.
 * Lookups hand back the stored prefab itself, or null for a type with no prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using RC.CarElement;
using RC.RoverPart;

namespace RC
{
    /// <summary>
    /// Parts storage; use GetPartPref(PartType) to get a prefab.
    /// </summary>
    public sealed class PartManager : MonoBehaviour
    {
        [SerializeField]
        private Part[] parts;

        /// <summary>
        /// Keyed by each prefab's Info.Type; it is empty until Awake, so earlier lookups return
        /// null.
        /// </summary>
        private Dictionary<CoreDataShop.PartType, Part> allParts = new Dictionary<CoreDataShop.PartType, Part>();
        
        void Awake()
        {
            loadData();
        }

        /// <summary>
        /// Returns 0 when the active equipment pack has no cockpit entry; otherwise the mass limit
        /// of the equipment set whose id the pack stores.
        /// </summary>
        public float UserCockpitMassLimit()
        {
            float result = 0.0f;
            if (CoreDataShop.ActiveEquipmentPack.ContainsKey(CoreDataShop.EquipmentPackType.cockpit))
            {
                int cockpitId = CoreDataShop.ActiveEquipmentPack[CoreDataShop.EquipmentPackType.cockpit];
                result = CoreDataShop.AllEquipComplect[cockpitId].MassLimit;
            }
            return result;
        }
        
        /// <summary>
        /// Return existing or not part Properties. (!!!HAVE NOT CLONE!!!)
        /// </summary>
        /// <param name="partType"></param>
        public PartProperties GetPartProperties(CoreDataShop.PartType partType)
        {
            if (!allParts.ContainsKey(partType))
            {
                return null;
            }

            return allParts[partType].Properties;
        }
        
        /// <summary>
        /// Return existing or not part prefab. (!!!HAVE NOT CLONE!!!)
        /// </summary>
        /// <param name="partType"></param>
        public Part GetPartPref(CoreDataShop.PartType partType)
        {
            if (!allParts.ContainsKey(partType))
            {
                return null;
            }

            return allParts[partType];
        }

        private void loadData()
        {
            loadPartsToDictionary();
            updateDataInCoreDataShop();
        }

        private void loadPartsToDictionary()
        {
            for (int i = 0; i < parts.Length; ++i)
            {
                // When two prefabs share a type, the first in the array is kept and later ones are
                // skipped.
                if (!allParts.ContainsKey(parts[i].Info.Type))
                {
                    allParts.Add(parts[i].Info.Type, parts[i]);
                }
            }
        }

        /// <summary>
        /// Fills GamePartData with the loaded part types.
        /// </summary>
        private void updateDataInCoreDataShop()
        {
            #region Update CoreData
            foreach (KeyValuePair<CoreDataShop.PartType, Part> parts in allParts)
            {
                // The cabin gets neither a category entry nor a user count.
                if (parts.Key == CoreDataShop.PartType.cabin)
                {
                    continue;
                }

                var partFromdict = parts.Value;
                // Only types known to CoreDataShop.AllParts are listed under their category, and
                // each type is added once.
                if (CoreDataShop.AllParts.ContainsKey(partFromdict.Info.Type))
                {
                    var partCat = CoreDataShop.AllParts[partFromdict.Info.Type].Category;
                    if (!GamePartData.AllParts.ContainsKey(partCat))
                    {
                        GamePartData.AllParts.Add(partCat, new List<CoreDataShop.PartType>() { partFromdict.Info.Type });
                    }
                    else
                    {
                        if (!GamePartData.AllParts[partCat].Contains(partFromdict.Info.Type))
                        {
                            GamePartData.AllParts[partCat].Add(partFromdict.Info.Type);
                        }
                    }
                }

                // Every other loaded type gets a user count of 0 unless one exists, so existing
                // counts survive.
                if (!GamePartData.UserParts.ContainsKey(partFromdict.Info.Type))
                {
                    GamePartData.UserParts.Add(partFromdict.Info.Type, 0);
                }
            }
            #endregion
        }
    }
}
