using System.Collections.Generic;
using RC.CarElement;
using RC.DataItem;
using UnityEngine;

namespace RC
{
    /// <summary>
    /// The built rover: its parts on the 5x10 build grid, the count of working parts per type and
    /// the state kept at a checkpoint. Broken parts and parts cut off from the cabin leave the
    /// count, and the cabin feeds the black box every frame.
    /// </summary>
    public class RoverImpact : MonoBehaviour
    {
        private const int GRID_HEIGHT = 5;
        private const int GRID_WIDTH = 10;

        /// <summary>
        /// The cabin fills two cells, both holding the same part.
        /// </summary>
        public Part[,] carPartsArray = new Part[GRID_HEIGHT, GRID_WIDTH];

        public static Dictionary<CoreDataShop.PartType, int> countOfActivePart = new Dictionary<CoreDataShop.PartType, int>();
        public static Dictionary<CoreDataShop.PartType, int> checkPointSavedcountOfActivePart = new Dictionary<CoreDataShop.PartType, int>();
        public static bool[,] CheckPointsSavedcarPartsArray = new bool[GRID_HEIGHT, GRID_WIDTH];

        private static readonly List<Part> roverParts = new List<Part>();
        private static RoverImpact instance;
        private Part cabin;

        /// <summary>
        /// Every part of the built rover once, connected or not; entries may be destroyed.
        /// </summary>
        public static IEnumerable<Part> AllRoverParts
        {
            get { return roverParts; }
        }

        #region Unity

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            Connector.PartWasBroken += partWasBroken;
            Connector.JointWasBroken += jointWasBroken;
        }

        private void OnDisable()
        {
            Connector.PartWasBroken -= partWasBroken;
            Connector.JointWasBroken -= jointWasBroken;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                roverParts.Clear();
            }
        }

        /// <summary>
        /// Once a frame, so the black box raises its events once a frame.
        /// </summary>
        private void Update()
        {
            if (cabin == null || !cabin.gameObject.activeInHierarchy)
                return;
            Rigidbody2D body = cabin.Connector.PartRigidbody;
            if (body == null)
                body = cabin.GetComponent<Rigidbody2D>();
            CarBlackBox.Track(cabin.transform.position, body);
        }

        #endregion

        #region Parts

        public void AddRoverPart(int i, int j, Part part)
        {
            carPartsArray[i, j] = part;
            if (part == null || roverParts.Contains(part))
                return;

            roverParts.Add(part);
            if (part.Info.IsCabin)
                cabin = part;
            CoreDataShop.PartType type = part.Info.Type;
            countOfActivePart[type] = GetCountOfActivePart(type) + 1;
        }

        /// <summary>
        /// Null for an empty cell or a destroyed part.
        /// </summary>
        public Part GetRoverPart(int i, int j)
        {
            Part part = carPartsArray[i, j];
            return part != null ? part : null;
        }

        /// <summary>
        /// Forgets the previous rover before a build. The grid keeps its parts, so a rebuild from
        /// a checkpoint can still destroy them.
        /// </summary>
        public static void ClearRoverParts()
        {
            roverParts.Clear();
            countOfActivePart.Clear();
            if (instance != null)
                instance.cabin = null;
        }

        public static void DeleteActivePart(CoreDataShop.PartType type)
        {
            int count = GetCountOfActivePart(type);
            if (count > 0)
                countOfActivePart[type] = count - 1;
        }

        public static int GetCountOfActivePart(CoreDataShop.PartType type)
        {
            int count;
            return countOfActivePart.TryGetValue(type, out count) ? count : 0;
        }

        /// <summary>
        /// Raises the stats of every working part whose category the buff names.
        /// </summary>
        public static void Boost(PartSPrBuff buff)
        {
            if (buff == null)
                return;
            Part buffPart = buff.GetComponent<Part>();
            if (buffPart != null && !buffPart.Properties.SpecialPhysics.PartIsEnable)
                return;

            List<CoreDataShop.PartCategory> categories = buff.Properties.PartCategories;
            foreach (Part part in roverParts)
            {
                if (part == null || part == buffPart || !part.Properties.SpecialPhysics.PartIsEnable)
                    continue;
                PartData data;
                if (!CoreDataShop.AllParts.TryGetValue(part.Info.Type, out data) || !categories.Contains(data.Category))
                    continue;
                if (part.Properties.SpecialProperties != null)
                    part.Properties.SpecialProperties.BuffForSpecialProperties(buff.Properties.BuffEffect);
            }
        }

        /// <summary>
        /// Called by a checkpoint when it is taken: which cells still hold a working part and how
        /// many of each type work.
        /// </summary>
        internal static void SaveCheckPointState()
        {
            checkPointSavedcountOfActivePart = new Dictionary<CoreDataShop.PartType, int>(countOfActivePart);
            CheckPointsSavedcarPartsArray = new bool[GRID_HEIGHT, GRID_WIDTH];
            if (instance == null)
                return;
            for (int i = 0; i < GRID_HEIGHT; i++)
            {
                for (int j = 0; j < GRID_WIDTH; j++)
                {
                    Part part = instance.GetRoverPart(i, j);
                    CheckPointsSavedcarPartsArray[i, j] = part != null && part.gameObject.activeSelf &&
                                                          part.Properties.SpecialPhysics.PartIsEnable;
                }
            }
        }

        #endregion

        #region Breaks

        private void partWasBroken(Part part)
        {
            if (!roverParts.Contains(part))
                return;
            DeleteActivePart(part.Info.Type);
            if (CoreData.CurrentLevel != null)
            {
                CoreData.CurrentLevel.anyPartWasBroken = true;
                CoreData.CurrentLevel.totalPartsWereBrake++;
            }
            disableCutOffParts();
        }

        private void jointWasBroken(Part part)
        {
            if (roverParts.Contains(part))
                disableCutOffParts();
        }

        /// <summary>
        /// Walks the live joints from the cabin; working parts it cannot reach stop working.
        /// </summary>
        private void disableCutOffParts()
        {
            if (cabin == null || !cabin.gameObject.activeSelf)
                return;

            var reached = new HashSet<Part> { cabin };
            var queue = new Queue<Part>();
            queue.Enqueue(cabin);
            while (queue.Count > 0)
            {
                Part current = queue.Dequeue();
                foreach (Part other in roverParts)
                {
                    if (other == null || reached.Contains(other) || !other.gameObject.activeSelf)
                        continue;
                    if (current.Connector.IsNearParts(current, other))
                    {
                        reached.Add(other);
                        queue.Enqueue(other);
                    }
                }
            }

            foreach (Part part in roverParts)
            {
                if (part == null || reached.Contains(part) || !part.Properties.SpecialPhysics.PartIsEnable)
                    continue;
                part.Properties.SpecialPhysics.PartIsEnable = false;
                DeleteActivePart(part.Info.Type);
                CarBlackBox.DeleteCollision(part.Id);
            }
        }

        #endregion
    }
}
