/*
 * Converts a player's existing progress into a one-time experience grant. Five private calculators
 * each walk one store of progress (level records, completed Moon challenges, completed trophies,
 * owned and upgraded parts, purchased equipment), build a per-item log text and return their XP
 * total. CalculateXPByData only returns the sum of the five, while CalculateUserXP computes the
 * same sum, grants it and writes a PlayerPrefs marker so the grant is made at most once per
 * install. All calculators read shared static data in CoreData, CoreDataShop and GamePartData, so
 * that data must be loaded before either entry point is called.
 */
namespace RC {
    using RC.DataItem;
    using UnityEngine;
    using RC.CarElement;
    using RC.RoverPart;
    using RC.UI;
    using RC.SDK;
    using UnityEngine.SceneManagement;

    public class ExperiencyByContentConvertor : MonoBehaviour {
        /// <summary>
        /// Neither reads nor writes the ExperienceCalculated marker and grants nothing; it only
        /// returns the same total that CalculateUserXP would grant.
        /// </summary>
        public static int CalculateXPByData() {
            int xpSumm = 0;
            xpSumm += calculateAllPlanetsXP();
            xpSumm += calculateAllChelengesXP();
            xpSumm += calculateAllTrophyXP();
            xpSumm += calculateAllPartsXP();
            xpSumm += calculateAllEquipmentsXP();
            return xpSumm;
        }

        public static void CalculateUserXP() {
			// On the first start (count 0 or 1) the marker is written with 0, so the key check
			// below makes every later launch skip the conversion; fresh players never receive
			// converted XP.
			if (CoreData.MainData.CountOfStartingGame <= 1) {
				PlayerPrefs.SetInt(PrefsPresets.ExperienceCalculated, 0);
				if (SplashDevMenu.isLogDebugInfo) {
					UnityEngine.Debug.Log("CoreData.MainData.CountOfStartingGame <= 1 :" + CoreData.MainData.CountOfStartingGame);
				}
				return;
			}
            // The guard is the key's presence, not its value, so a stored 0 blocks the conversion
            // just as a stored total does.
            if (PlayerPrefs.HasKey(PrefsPresets.ExperienceCalculated)) {
                if (SplashDevMenu.isLogDebugInfo) {
                    UnityEngine.Debug.Log("PlayerPrefs.HasKey(PrefsPresets.ExperienceCalculated)");
                }
                return;
            }

            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log("CalculateUserXP start");
            }

            int xpSumm = 0;
            xpSumm += calculateAllPlanetsXP();
            xpSumm += calculateAllChelengesXP();
            xpSumm += calculateAllTrophyXP();
            xpSumm += calculateAllPartsXP();
            xpSumm += calculateAllEquipmentsXP();

            // The marker is written only after this call returns, so if the grant throws, the key
            // stays absent and the conversion is tried again on a later launch.
            ExperienceManager.AddExperienceForOldUsers(new ExperienceItem(xpSumm), "old_user_convert_xp");

            PlayerPrefs.SetInt(PrefsPresets.ExperienceCalculated, xpSumm);
        }

        private static int calculateAllPlanetsXP() {
            int xpSumm = 0;
            int xp = 0;
            string outPutString = "ExperiencyByContentConvertor.calculateAllPlanetsXP : \r\n";
            // Keys of CoreData.AllLevel are cast to the LevelName enum; levels with no entry in
            // CoreDataShop.AllLevelsInfo are skipped, and the rest earn XP from their best
            // recorded mileage.
            foreach(var level in CoreData.AllLevel) {
                if (CoreDataShop.AllLevelsInfo.ContainsKey(((Level.Level.LevelName)level.Key))) {
                    xp = CoreDataShop.AllLevelsInfo[(Level.Level.LevelName)level.Key].getExpByMeters(level.Value.RecordMileage);
                    outPutString += (Level.Level.LevelName)level.Key + " : " + xp + "exp\r\n";
                    xpSumm += xp;
                }
            }

            outPutString += "totalXP : " + xpSumm;
            // The log text is built on every call but printed only when the dev-menu debug flag is
            // on.
            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log(outPutString);
            }
            return xpSumm;
        }

        private static int calculateAllChelengesXP() {
            int xpSumm = 0;
            int xp = 0;
            string outPutString = "ExperiencyByContentConvertor.calculateAllChelengesXP : \r\n";
            ChallengeData.ChallengeStatus[] levelsStatus = CoreData.GameModes.Moon.ChallengeData.LevelsStatus;
            // The array is zero-based while levels are numbered from one, so index it is level
            // it+1 and earns (it+1) times CHALLANGE_XP_COEF, truncated to int; a completed index 4
            // earns five times the coefficient. Only COMPLETED entries count.
            for (int it = 0; it < levelsStatus.Length; it++) {
                if (levelsStatus[it] == ChallengeData.ChallengeStatus.COMPLETED) {
                    xp = (int)((it + 1) * ChallengeData.CHALLANGE_XP_COEF);
                    outPutString += (it + 1) + "lvl" + " : " + xp + "exp\r\n";
                    xpSumm += xp;
                }
            }

            outPutString += "totalXP : " + xpSumm;
            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log(outPutString);
            }
            return xpSumm;
        }

        private static int calculateAllTrophyXP() {
            int xpSumm = 0;
            int xp = 0;
            string outPutString = "ExperiencyByContentConvertor.calculateAllTrophyXP : \r\n";
            foreach (var trophy in CoreDataShop.AllTrophyTask) {
                // Only trophies in the COMPLETE state add their configured Experience value.
                if (trophy.Value.State == BaseTrophyTask.TrophyTaskState.COMPLETE) {
                    xp = trophy.Value.Experience.Value;
                    outPutString += trophy.Key.ToString() + " : " + xp + "exp\r\n";
                    xpSumm += xp;
                }
            }

            outPutString += "totalXP : " + xpSumm;
            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log(outPutString);
            }

            return xpSumm;
        }

        private static int calculateAllPartsXP() {
            int xpSumm = 0;
            int xp = 0;
            string outPutString = "ExperiencyByContentConvertor.calculateAllPartsXP : \r\n";
            // UserParts maps a part to how many are owned; owning n pieces sums
            // GetExperienceByAddPart for indexes 0 to n-1, as if each piece was added one after
            // another, so 3 owned sums indexes 0, 1 and 2. Parts missing from
            // CoreDataShop.AllParts are skipped.
            foreach (var part in GamePartData.UserParts) {
                if (CoreDataShop.AllParts.ContainsKey(part.Key)) {
                    for (var it = 0; it < part.Value; it++) {
                        xp = CoreDataShop.AllParts[part.Key].GetExperienceByAddPart(it);
                        outPutString += part.Key.ToString() + " : " + xp + "exp\r\n";
                        xpSumm += xp;
                    }
                }
            }
            // PartsLevels maps a part to its upgrade level; level L sums
            // GetExperienceByUpgradePart for steps 0 to L-1, logged as levels 1 to L. A level of 0
            // adds nothing.
            foreach (var part in GamePartData.PartsLevels) {
                if (CoreDataShop.AllParts.ContainsKey(part.Key)) {
                    for (var it = 0; it < part.Value; it++) {
							xp = CoreDataShop.AllParts[part.Key].GetExperienceByUpgradePart(it);
							outPutString += part.Key.ToString() + " : " + (it+1) +" lvl : " + xp + "exp\r\n";
							xpSumm += xp;
                    }
                }
            }
            
            outPutString += "totalXP : " + xpSumm;
            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log(outPutString);
            }

            return xpSumm;
        }

        private static int calculateAllEquipmentsXP() {
            int xpSumm = 0;
            int xp = 0;
            string outPutString = "ExperiencyByContentConvertor.calculateAllEquipmentsXP : \r\n";
            // Every occurrence of an id in the purchased list is counted, and ids missing from
            // AllEquipComplect are skipped.
            foreach (var id in CoreDataShop.ListPurchasedEquipmentId) {
                if (CoreDataShop.AllEquipComplect.ContainsKey(id)) {
					xp = CoreDataShop.AllEquipComplect[id].GetExperienceByEquipment().Value;
					outPutString += CoreDataShop.AllEquipComplect[id].Name + " : " + xp + "exp\r\n";
					xpSumm += xp;
                }
            }

            outPutString += "totalXP : " + xpSumm;
            if (SplashDevMenu.isLogDebugInfo) {
                UnityEngine.Debug.Log(outPutString);
            }

            return xpSumm;
        }
    }
}
