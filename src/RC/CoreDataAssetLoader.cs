/*
 * Fills the static lookup tables on CoreDataShop from the assets in subfolders of
 * Resources/DataStorage: equipment, parts, trophy tasks, trophy packs and planet level info. Each
 * loader loads every asset in its folder and clears its table only when at least one asset was
 * found. It then skips, with a warning, any asset of the wrong type and keeps the first entry for
 * each key. Each loader writes a different table, so their call order does not matter.
 */
using RC.DataItem;
using RC.Level;
using UnityEngine;

namespace RC
{
	public class CoreDataAssetLoader
	{
		public static void loadEquipmentAsset()
		{
			Object[] array = Resources.LoadAll("DataStorage/Equipment");
			// An empty or missing folder leaves the earlier table contents in place instead of
			// clearing them.
			if (array.Length > 0)
			{
				CoreDataShop.AllEquipComplect.Clear();
				for (int i = 0; i < array.Length; i++)
				{
					// The exact type is compared, so an asset of a subclass of EquipmentData is
					// also rejected and logged.
					if (array[i].GetType() != typeof(EquipmentData))
					{
						Debug.LogWarning("CoreDataAssetLoader.loadEquiomentAsset : Problem of loading and converting: " + array[i].name);
						continue;
					}
					EquipmentData equipmentData = (EquipmentData)array[i];
					// When IDs repeat, the first asset in load order wins and later ones are
					// dropped without a warning.
					if (!CoreDataShop.AllEquipComplect.ContainsKey(equipmentData.ID))
					{
						CoreDataShop.AllEquipComplect.Add(equipmentData.ID, equipmentData);
					}
				}
			}
		}

		public static void loadPartsAsset()
		{
			Object[] array = Resources.LoadAll("DataStorage/Parts");
			if (array.Length > 0)
			{
				CoreDataShop.AllParts.Clear();
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].GetType() != typeof(PartData))
					{
						Debug.LogWarning("CoreDataAssetLoader.loadPartsAsset : Problem of loading and converting: " + array[i].name);
						continue;
					}
					PartData partData = (PartData)array[i];
					// Parts are keyed by PartType, so only one part per type is kept.
					if (!CoreDataShop.AllParts.ContainsKey(partData.PartType))
					{
						CoreDataShop.AllParts.Add(partData.PartType, partData);
					}
				}
			}
		}

		public static void loadTrophyTaskAsset()
		{
			Object[] array = Resources.LoadAll("DataStorage/Trophy/Task");
			if (array.Length > 0)
			{
				CoreDataShop.AllTrophyTask.Clear();
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].GetType() != typeof(GameObject))
					{
						Debug.LogWarning("CoreDataAssetLoader.loadTrophyTaskAsset : Problem of loading and converting: " + array[i].name);
						continue;
					}
					// A prefab without a BaseTrophyTask on its root object is skipped without a
					// warning.
					BaseTrophyTask component = ((GameObject)array[i]).GetComponent<BaseTrophyTask>();
					if (component == null)
					{
						continue;
					}
					if (!CoreDataShop.AllTrophyTask.ContainsKey(component.ID))
					{
						CoreDataShop.AllTrophyTask.Add(component.ID, component);
					}
				}
			}
		}

		public static void loadTrophyPackAsset()
		{
			Object[] array = Resources.LoadAll("DataStorage/Trophy/Pack");
			if (array.Length > 0)
			{
				CoreDataShop.AllTrophies.Clear();
				for (int i = 0; i < array.Length; i++)
				{
					if (array[i].GetType() != typeof(TrophyData))
					{
						Debug.LogWarning("CoreDataAssetLoader.loadTrophyPackAsset : Problem of loading and converting: " + array[i].name);
						continue;
					}
					TrophyData trophyData = (TrophyData)array[i];
					if (!CoreDataShop.AllTrophies.ContainsKey(trophyData.ID))
					{
						CoreDataShop.AllTrophies.Add(trophyData.ID, trophyData);
					}
				}
			}
		}

		public static void loadPlanetConfigAsset()
		{
			Object[] array = Resources.LoadAll("DataStorage/Planets");
			if (array.Length == 0)
			{
				return;
			}
			CoreDataShop.AllLevelsInfo.Clear();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].GetType() != typeof(GameObject))
				{
					Debug.LogWarning("CoreDataAssetLoader.loadPlanetConfigAsset : Problem of loading and converting: " + array[i].name);
					continue;
				}
				LevelInfo component = ((GameObject)array[i]).GetComponent<LevelInfo>();
				// Objects with no LevelInfo and repeated level names are skipped without a
				// warning.
				if (!(component == null) && !CoreDataShop.AllLevelsInfo.ContainsKey(component.LevelName))
				{
					// UserLevelUnlocked is set on the Tournament entry before it is stored in the
					// table.
					if (component.LevelName == Level.Level.LevelName.Tournament)
					{
						component.UserLevelUnlocked = 1000000;
					}
					CoreDataShop.AllLevelsInfo.Add(component.LevelName, component);
				}
			}
		}
	}
}
