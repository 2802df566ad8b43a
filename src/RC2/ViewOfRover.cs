using System.Collections.Generic;
using RC;
using UnityEngine;

namespace RC2
{
    /// <summary>
    /// A small picture of a rover built from its construction-zone rows (5 rows of 10 "type:rot|"
    /// cells, row 0 at the bottom), centred on this object.
    /// </summary>
    public class ViewOfRover : MonoBehaviour
    {
        [SerializeField] private tk2dSprite cellPref;
        [SerializeField] private float cellSize = 0.5f;

        private readonly List<tk2dSprite> cells = new List<tk2dSprite>();

        /// <summary>
        /// skin is the cockpit equipment id; -1 shows the player's own cockpit.
        /// </summary>
        public void BuildView(List<string> rows, int skin = -1)
        {
            // Old cells go first, so null rows or no prefab leave the view empty.
            foreach (tk2dSprite cell in cells)
            {
                if (cell != null)
                    Destroy(cell.gameObject);
            }
            cells.Clear();
            if (rows == null || cellPref == null)
                return;

            // Only the first 10 items of each row are read; any number of rows is accepted.
            int[,] types = new int[rows.Count, 10];
            float[,] rotations = new float[rows.Count, 10];
            int minJ = int.MaxValue, maxJ = int.MinValue, minI = int.MaxValue, maxI = int.MinValue;
            for (int i = 0; i < rows.Count; i++)
            {
                string[] items = (rows[i] ?? string.Empty).Split('|');
                for (int j = 0; j < 10 && j < items.Length; j++)
                {
                    string[] pair = items[j].Split(':');
                    int type;
                    float rotation = 0f;
                    // Empty, unparsable or non-positive types keep the cell 0 (empty), as does the
                    // item after a trailing '|'.
                    if (pair.Length == 0 || !int.TryParse(pair[0], out type) || type <= 0)
                        continue;
                    if (pair.Length > 1)
                        float.TryParse(pair[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rotation);
                    types[i, j] = type;
                    rotations[i, j] = rotation;
                    minI = Mathf.Min(minI, i);
                    maxI = Mathf.Max(maxI, i);
                    minJ = Mathf.Min(minJ, j);
                    maxJ = Mathf.Max(maxJ, j);
                }
            }
            // maxI is still int.MinValue when no cell held a part.
            if (maxI < 0)
                return;

            // Centre of the used cells goes to this object's position.
            Vector3 centre = new Vector3((minJ + maxJ) * cellSize / 2f, (minI + maxI) * cellSize / 2f, 0f);
            int cabin = (int)CoreDataShop.PartType.cabin;
            int cockpit = skin;
            if (cockpit < 0)
                CoreDataShop.ActiveEquipmentPack.TryGetValue(CoreDataShop.EquipmentPackType.cockpit, out cockpit);

            for (int i = 0; i < types.GetLength(0); i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    int type = types[i, j];
                    if (type == 0)
                        continue;
                    bool isCabin = type == cabin;
                    // The cabin fills two cells and is drawn once, from its left cell.
                    if (isCabin && j > 0 && types[i, j - 1] == cabin)
                        continue;

                    tk2dSprite cell = Instantiate(cellPref);
                    cell.gameObject.SetActive(true);
                    cell.transform.parent = transform;
                    cell.transform.localScale = Vector3.one;
                    // Example: cellSize 0.5, used columns 2..7 and rows 0..4 give centre (2.25,
                    // 1.0), so cell i=0, j=2 sits at (-1.25, -1.0).
                    Vector3 pos = new Vector3(j * cellSize, i * cellSize, 0f) - centre;
                    if (isCabin)
                        pos += new Vector3(cellSize / 2f, cellSize / 2f, -0.01f);
                    cell.transform.localPosition = pos;
                    cell.transform.localRotation = Quaternion.Euler(0f, 0f, isCabin ? 0f : rotations[i, j]);
                    cell.SetSprite(isCabin ? cockpit : type);
                    cells.Add(cell);
                }
            }
        }
    }
}
