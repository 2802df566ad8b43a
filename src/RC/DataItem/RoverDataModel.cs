/*
 * Keeps the rover construction zone, a 5-by-10 grid of PartSlot cells, along with how many of each
 * part type are in use and the rover's total mass. The drag-and-drop UI calls the public wrappers
 * to test whether a part fits, place it, clear it or rotate it. A part spanning several cells
 * marks its extra cells Locked and lists them in the anchor slot's allChildSlots. Rotation helpers
 * turn parts until their side connectors meet a neighbour's, and a depth-first search checks
 * whether a part reaches the cabin through matching connectors. Awake sets the grid size, Start
 * has the game mode fill the grid, and every slot change is forwarded to PartSlotWasUpdated and
 * then saved through CoreData.gameMode.
 */
using System;
using System.Collections.Generic;
using RC.CarElement;
using RC.UI;
using UnityEngine;

namespace RC.DataItem
{
    /// <summary>
    /// Cells are indexed [i, j], with i the row (0 to 4) and j the column (0 to 9). Connector
    /// checks treat the cell at row i+1 as the one on a slot's top side and the cell at column j+1
    /// as the one on its right side.
    /// </summary>
    public sealed class RoverDataModel : MonoBehaviour
    {
        /// <summary>
        /// Supplies part prefabs (their PartMatrix footprint and Rigidbody2D components) and part
        /// properties (side connectors). Most checks here look parts up through it.
        /// </summary>
        [SerializeField] private PartManager partManager;

        /// <summary>
        /// Anchor of the 2x2 cabin block. Cabin cells sit at (I, J) and (I, J+1), and Locked cells
        /// at (I+1, J) and (I+1, J+1).
        /// </summary>
        private int cabinPositionI;
        private int cabinPositionJ;

        /// <summary>
        /// Set in Awake to match the 5x10 array. Every loop and bounds check uses these values
        /// rather than the array lengths, so they must stay in step with constructionZoneGM.
        /// </summary>
        private int constrZoneHeight;
        private int constrZoneWidth;
        /// <summary>
        /// Unscaled slot positions read from the build area view in Start.
        /// </summary>
        private Vector3[,] partMatrix;

        /// <summary>
        /// Change this only through RoverMass, so the clamp applies and RoverMassChanged fires.
        /// </summary>
        private float roverMass;

        /// <summary>
        /// The events start as empty lambdas, so they can be invoked without null checks. Listeners
        /// attach with +=.
        /// </summary>
        public Action<PartSlot> PartSlotWasUpdated = slot => { };
        public Action<CoreDataShop.PartType> PartWasUsed = type => { };
        public Action<float> RoverMassChanged = roverMass => { };

        /// <summary>
        /// Cells stay null until the game mode fills them in Start, or until setCabinPosition
        /// creates cabin cells.
        /// </summary>
        private PartSlot[,] constructionZoneGM = new PartSlot[5, 10];

        /// <summary>
        /// Count per part type taken from inventory. usePart adds to it, and returnPart takes away
        /// but never below zero.
        /// </summary>
        private Dictionary<CoreDataShop.PartType, int>
            usedParts = new Dictionary<CoreDataShop.PartType, int>();

        public float RoverMass
        {
            get => roverMass;
            private set
            {
                // For example, clearing the zone sets the mass to 0 before returning parts, so
                // subtracting a part mass of 3 would give -3; the clamp holds it at 0 instead.
                value = Mathf.Max(0, value);

                // The event fires only on a real change, so assigning the same mass twice notifies
                // once.
                if (value != roverMass)
                {
                    roverMass = value;
                    RoverMassChanged(roverMass);
                }
            }
        }

        private void Awake()
        {
            constrZoneHeight = 5;
            constrZoneWidth = 10;
        }

        private void OnEnable()
        {
            // On the first enable Start has not run yet, so every cell is null and is skipped;
            // InitConstructionZone wires them later. On later enables, removing the handler before
            // adding it leaves each slot with exactly one subscription.
            for (var i = 0; i < constrZoneHeight; i++)
            for (var j = 0; j < constrZoneWidth; j++)
                if (constructionZoneGM[i, j] != null)
                {
                    constructionZoneGM[i, j].WasUpdated -= slotWasUpdated;
                    constructionZoneGM[i, j].WasUpdated += slotWasUpdated;
                }

            // Static events. OnDisable must remove these handlers, or the static events keep a
            // reference to a disabled model.
            GameController.ClearConstructorZone += clearConstructionZoneAction;
            GlobalTimeCounter.OnApplicationActive += applicationIsActive;
        }

        public void Start()
        {
            // The game mode fills the grid and is given slotWasUpdated to wire to each slot.
            CoreData.gameMode.InitConstructionZone(constructionZoneGM, slotWasUpdated);

            var btnSlotDict = GameController.Instance.buildAreaUIView;

            // Starts the build area view if it has not started yet, so its position matrix exists
            // before it is read.
            if (!btnSlotDict.WasStarted) btnSlotDict.StartAction();

            partMatrix = btnSlotDict.MatrixOfPartPosNoScaling();
        }

        private void Update()
        {
        }

        private void OnDisable()
        {
            // Mirrors OnEnable, so neither the slots nor the static events keep calling into a
            // disabled model.
            for (var i = 0; i < constrZoneHeight; i++)
            for (var j = 0; j < constrZoneWidth; j++)
                if (constructionZoneGM[i, j] != null)
                    constructionZoneGM[i, j].WasUpdated -= slotWasUpdated;

            GameController.ClearConstructorZone -= clearConstructionZoneAction;
            GlobalTimeCounter.OnApplicationActive -= applicationIsActive;
        }

        #region PublicFunction

        /// <summary>
        /// The public methods below forward to private implementations, which hold the rules.
        /// </summary>
        public void UsePart(CoreDataShop.PartType partType)
        {
            usePart(partType);
        }

        public void ReturnPart(CoreDataShop.PartType partType)
        {
            returnPart(partType);
        }

        public int GetCountOfUsedPart(CoreDataShop.PartType partType)
        {
            return getCountOfUsedPart(partType);
        }

        public Dictionary<CoreData.PartSide, bool> GetPartSideConnectors(CoreDataShop.PartType partType)
        {
            return getPartSideConnectors(partType);
        }

        /// <summary>
        /// x holds the row i and y holds the column j of the cabin anchor; they are not screen
        /// axes.
        /// </summary>
        public Vector2 GetCabinPosition()
        {
            return new Vector2(cabinPositionI, cabinPositionJ);
        }

        /// <summary>
        /// Out-of-range indices give null instead of throwing. findingCabin relies on this when it
        /// probes neighbours at the grid edge, because isNearParts rejects null.
        /// </summary>
        public PartSlot GetPartSlot(int i, int j)
        {
            if (i < 0 || i >= constrZoneHeight || j < 0 || j >= constrZoneWidth)
                return null;

            return constructionZoneGM[i, j];
        }

        public int GetNumberOfConnections(PartSlot slot)
        {
            return numberOfConnections(slot);
        }

        /// <summary>
        /// Returns true when a chain of parts with facing connectors links cell to a cabin cell. A
        /// None or Locked start cell gives false, and a cabin start cell gives true at once.
        /// </summary>
        public bool FindCabin(PartSlot cell)
        {
            var finded = false;
            findingCabin(cell, 1, ref finded);
            return finded;
        }

        /// <summary>
        /// Returns the anchor cell of the cabin block, one of its two cabin-typed cells.
        /// </summary>
        public PartSlot GetCabinSlot()
        {
            return constructionZoneGM[cabinPositionI, cabinPositionJ];
        }

        /// <summary>
        /// Moves the cabin to the default anchor computed in setCabinPosition().
        /// </summary>
        public void SetCabinPosition()
        {
            setCabinPosition();
        }

        public void SetCabinPosition(int i, int j)
        {
            setCabinPosition(i, j);
        }

        public bool CanPastePartToSlot(BtnPartSlot slot, PartDnd dndObject)
        {
            return canPastePartToSlot(slot, dndObject);
        }

        public bool PastePartToSlot(BtnPartSlot slot, PartDnd dndObject)
        {
            return pastePartToSlot(slot, dndObject);
        }

        public bool CanDndThisSlot(BtnPartSlot slot)
        {
            return canDndThisSlot(slot);
        }
        
        public void ClearSlot(BtnPartSlot slot)
        {
            clearSlot(slot);
        }

        public void RotateSlot(BtnPartSlot slot)
        {
            rotateSlot(slot);
        }

        /// <summary>
        /// Returns the mass-weighted mean over all real parts. Each cell's position is (column *
        /// width, row * height) plus the prefab body's local centerOfMass. For example, a part of
        /// mass 1 at column 0 and one of mass 3 at column 2, with width 1, row 0 and zero local
        /// centres, give x = (0*1 + 2*3) / 4 = 1.5. None and Locked cells are skipped, so a
        /// multi-cell part counts once, at its anchor.
        /// </summary>
        public Vector3 UpdateCenterOfMass(float width, float height)
        {
            float mass = 0;
            Vector3 tempPos = default;
            Vector3 tempCenterOfMass = default;


            // The loop counters are floats, so the row term i * height needs no cast; they are
            // cast to int for indexing.
            for (float i = 0; i < constrZoneHeight; i++)
            for (float j = 0; j < constrZoneWidth; j++)
            {
                var partType = constructionZoneGM[(int) i, (int) j].CurrentPartType;

                if (partType == CoreDataShop.PartType.None || partType == CoreDataShop.PartType.Locked) continue;

                var part = partManager.GetPartPref(partType);

                // For wheels, every Rigidbody2D in the prefab is summed, inactive children
                // included, and each is placed at the same cell position.
                if (part.GetComponent<PartSPhWheel>() != null)
                {
                    var rigidbodyArr = part.GetComponentsInChildren<Rigidbody2D>(true);

                    foreach (var body in rigidbodyArr)
                    {
                        var _mass = body.mass;
                        mass += _mass;
                        tempPos += new Vector3((int) j * width, i * height) * _mass;
                        tempCenterOfMass += (Vector3) body.centerOfMass * _mass;
                    }
                }
                else
                {
                    var body = part.GetComponent<Rigidbody2D>();
                    // The cabin occupies two cabin-typed cells, so each adds half its body mass
                    // and the whole cabin is counted once.
                    var _mass = partType == CoreDataShop.PartType.cabin ? body.mass / 2f : body.mass;

                    mass += _mass;
                    tempPos += new Vector3((int) j * width, i * height) * _mass;
                    tempCenterOfMass += (Vector3) body.centerOfMass * _mass;
                }
            }

            // An empty grid returns zero instead of dividing by zero.
            if (mass == 0)
                return Vector3.zero;
            return (tempCenterOfMass + tempPos) / mass;
        }

        #endregion


        /// <summary>
        /// Listeners are told first, then the grid is saved with this slot.
        /// </summary>
        private void slotWasUpdated(PartSlot slot)
        {
            PartSlotWasUpdated(slot);
            saveConstructionZone(slot);
        }

        private void clearConstructionZoneAction()
        {
            clearConstructionZone();
        }

        private void applicationIsActive(int state)
        {
            // Only state 0 triggers a save of the construction zone.
            if (state == 0)
                CoreDataSaver.SaveConstructionZone();
        }

        /// <summary>
        /// A cabin drop is decided by the 2x2 cabin check. Otherwise the target must not be a cabin
        /// or Locked cell. For a multi-cell part, every footprint cell at the current drag rotation
        /// must lie inside the grid and be neither Locked nor cabin. Cells holding other
        /// single-cell parts may be covered. A single-cell part fits on any other cell.
        /// </summary>
        private bool canPastePartToSlot(BtnPartSlot slot, PartDnd dndObject)
        {
            if (dndObject.CurrntPartType == CoreDataShop.PartType.cabin)
                return checkCabinPosition(slot.PosI, slot.PosJ);

            var partType = constructionZoneGM[slot.PosI, slot.PosJ].CurrentPartType;
            if (partType == CoreDataShop.PartType.cabin || partType == CoreDataShop.PartType.Locked) return false;

            if (partManager.GetPartPref(dndObject.CurrntPartType) != null &&
                partManager.GetPartPref(dndObject.CurrntPartType).PartMatrix.Count > 0)
            {
                // Once any footprint cell fails, the flag stays false; later cells cannot set it
                // back to true.
                var haveEnoughSpace = true;

                foreach (var part in partManager.GetPartPref(dndObject.CurrntPartType).PartMatrix)
                {
                    // Footprint offset for the dragged part's rotation: Yoffset shifts the row and
                    // Xoffset shifts the column.
                    var cell = part.GetCellByRotation(dndObject.GetRotatePosition, part);
                    var posI = slot.PosI + cell.Yoffset;
                    var posJ = slot.PosJ + cell.Xoffset;

                    if (Mathf.Clamp(posI, 0, constrZoneHeight - 1) == posI &&
                        Mathf.Clamp(posJ, 0, constrZoneWidth - 1) == posJ &&
                        constructionZoneGM[posI, posJ].CurrentPartType != CoreDataShop.PartType.Locked &&
                        constructionZoneGM[posI, posJ].CurrentPartType != CoreDataShop.PartType.cabin)
                        haveEnoughSpace = haveEnoughSpace ? true : false;
                    else
                        haveEnoughSpace = false;
                }

                return haveEnoughSpace;
            }

            return true;
        }

        /// <summary>
        /// Only cells holding a real part (cabin included) can be picked up. Empty cells and the
        /// Locked cells of a multi-cell part cannot.
        /// </summary>
        private bool canDndThisSlot(BtnPartSlot slot)
        {
            var type = constructionZoneGM[slot.PosI, slot.PosJ].CurrentPartType;

            return !(type == CoreDataShop.PartType.None || type == CoreDataShop.PartType.Locked);
        }

        /// <summary>
        /// Tests the footprint one further 90-degree turn ahead. Cells off the grid or on the cabin
        /// block the turn. Locked cells block it too, unless they are already in this part's
        /// allChildSlots, because the part may reuse its own cells. Cabin, None and Locked slots
        /// never rotate.
        /// </summary>
        private bool canRotateThisSlot(BtnPartSlot slot)
        {
            var result = true;

            var type = constructionZoneGM[slot.PosI, slot.PosJ].CurrentPartType;

            if (type== CoreDataShop.PartType.None || type == CoreDataShop.PartType.Locked ||
                type == CoreDataShop.PartType.cabin) return false;

            // The prefab is looked up by the button's part type, while the type check above reads
            // the grid cell.
            if (partManager.GetPartPref(slot.CurrentPartType).PartMatrix.Count > 0)
            {
                foreach (var part in partManager.GetPartPref(slot.CurrentPartType).PartMatrix)
                {
                    var cell = part.GetCellByRotation(slot.GetRotatePosition + 90f, part);
                    var posI = slot.PosI + cell.Yoffset;
                    var posJ = slot.PosJ + cell.Xoffset;

                    if (posI > constrZoneHeight - 1 || posI < 0 ||
                        posJ > constrZoneWidth - 1 || posJ < 0 ||
                        constructionZoneGM[posI, posJ].CurrentPartType == CoreDataShop.PartType.cabin ||
                        (constructionZoneGM[posI, posJ].CurrentPartType == CoreDataShop.PartType.Locked &&
                         !constructionZoneGM[slot.PosI, slot.PosJ].allChildSlots.Contains(constructionZoneGM[posI, posJ])))

                        result = false;
                    else
                        result = result ? true : false;
                }
            }

            return result;
        }

        /// <summary>
        /// Applies the same footprint test as canRotateThisSlot, but on the grid slot. A
        /// single-cell part may rotate freely only when no neighbour connects to it
        /// (isRotationPossible).
        /// </summary>
        private bool canFreeSlotRotate(PartSlot slot)
        {
            var result = true;

            if (partManager.GetPartPref(slot.CurrentPartType).PartMatrix.Count == 0)
                result = isRotationPossible(slot);

            if (partManager.GetPartPref(slot.CurrentPartType).PartMatrix.Count > 0)
            {
                foreach (var part in partManager.GetPartPref(slot.CurrentPartType).PartMatrix)
                {
                    var cell = part.GetCellByRotation(slot.GetRotatePosition + 90f, part);
                    var posI = slot.PosI + cell.Yoffset;
                    var posJ = slot.PosJ + cell.Xoffset;

                    if (posI > constrZoneHeight - 1 || posI < 0 ||
                        posJ > constrZoneWidth - 1 || posJ < 0 ||
                        constructionZoneGM[posI, posJ].CurrentPartType == CoreDataShop.PartType.cabin ||
                        (constructionZoneGM[posI, posJ].CurrentPartType == CoreDataShop.PartType.Locked &&
                         !slot.allChildSlots.Contains(constructionZoneGM[posI, posJ])))

                        result = false;
                    else
                        result = result ? true : false;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when any neighbour holding a real part has a connector pointing at this
        /// slot, such as the cell at row i+1 with a bottom connector. With no such neighbour,
        /// turning the slot breaks no connection.
        /// </summary>
        private bool isRotationPossible(PartSlot slot)
        {
            if ((slot.PosI + 1 < constrZoneHeight &&
                 partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI + 1, slot.PosJ]) &&
                 constructionZoneGM[slot.PosI + 1, slot.PosJ].BottomConnector) ||
                (slot.PosI - 1 >= 0 && partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI - 1, slot.PosJ]) &&
                 constructionZoneGM[slot.PosI - 1, slot.PosJ].TopConnector) ||
                (slot.PosJ + 1 < constrZoneWidth &&
                 partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI, slot.PosJ + 1]) &&
                 constructionZoneGM[slot.PosI, slot.PosJ + 1].LeftConnector) ||
                (slot.PosJ - 1 >= 0 && partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI, slot.PosJ - 1]) &&
                 constructionZoneGM[slot.PosI, slot.PosJ - 1].RightConnector)) return false;

            return true;
        }

        /// <summary>
        /// Returns true when, on at least one side, this slot's connector and the neighbour's
        /// opposite connector are both set, for example its own top and the bottom of the cell at
        /// row i+1. Only connectors are compared; the neighbour's part type is not checked.
        /// </summary>
        private bool canConnect(PartSlot slot)
        {
            if ((slot.PosI + 1 < constrZoneHeight && constructionZoneGM[slot.PosI + 1, slot.PosJ].BottomConnector &&
                 constructionZoneGM[slot.PosI, slot.PosJ].TopConnector) ||
                (slot.PosI - 1 >= 0 && constructionZoneGM[slot.PosI - 1, slot.PosJ].TopConnector &&
                 constructionZoneGM[slot.PosI, slot.PosJ].BottomConnector) ||
                (slot.PosJ + 1 < constrZoneWidth && constructionZoneGM[slot.PosI, slot.PosJ + 1].LeftConnector &&
                 constructionZoneGM[slot.PosI, slot.PosJ].RightConnector) ||
                (slot.PosJ - 1 >= 0 && constructionZoneGM[slot.PosI, slot.PosJ - 1].RightConnector &&
                 constructionZoneGM[slot.PosI, slot.PosJ].LeftConnector)) return true;
            return false;
        }

        /// <summary>
        /// Returns true when the target cell held something other than None before the paste, and
        /// false after any cabin drop. A cabin drop only relocates the 2x2 cabin block when the
        /// check passes. This method does not call usePart.
        /// </summary>
        private bool pastePartToSlot(BtnPartSlot slot, PartDnd dndObject)
        {
            if (dndObject.CurrntPartType == CoreDataShop.PartType.cabin)
            {
                if (checkCabinPosition(slot.PosI, slot.PosJ))
                {
                    setCabinPosition(slot.PosI, slot.PosJ);
                    return false;
                }

                return false;
            }

            var result = constructionZoneGM[slot.PosI, slot.PosJ].CurrentPartType != CoreDataShop.PartType.None;
            var currntType = dndObject.CurrntPartType;

            if (partManager.GetPartPref(currntType).PartMatrix.Count > 0)
            {
                var currentSlot = constructionZoneGM[slot.PosI, slot.PosJ];

                // Frees the Locked cells of any multi-cell part already anchored here before the
                // cell is reused.
                foreach (var s in currentSlot.allChildSlots) s.ClearType();

                currentSlot.allChildSlots.Clear();
                currentSlot.ClearType();

                // For each footprint cell: return the occupying part to inventory, free whatever
                // that part covered, lock the cell with the new part's connectors and rotation,
                // and record it as a child of the anchor.
                for (var i = 0; i < partManager.GetPartPref(currntType).PartMatrix.Count; i++)
                {
                    var matrixCell = partManager.GetPartPref(currntType).PartMatrix[i]
                        .GetCellByRotation(dndObject.GetRotatePosition, partManager.GetPartPref(currntType).PartMatrix[i]);

                    currentSlot = constructionZoneGM[slot.PosI + matrixCell.Yoffset, slot.PosJ + matrixCell.Xoffset];
                    returnPart(currentSlot.CurrentPartType);

                    foreach (var s in currentSlot.allChildSlots) s.ClearType();

                    currentSlot.allChildSlots.Clear();
                    currentSlot.ClearType();
                    currentSlot.SetType(CoreDataShop.PartType.Locked, getPartSideConnectors(currntType),
                        dndObject.GetRotatePosition, false);
                    constructionZoneGM[slot.PosI, slot.PosJ].allChildSlots.Add(currentSlot);
                }

                // The anchor receives the real part type last.
                constructionZoneGM[slot.PosI, slot.PosJ].SetType(currntType, getPartSideConnectors(currntType),
                    dndObject.GetRotatePosition, false);

                return result;
            }
            else
            {
                var currentSlot = constructionZoneGM[slot.PosI, slot.PosJ];

                foreach (var s in currentSlot.allChildSlots) s.ClearType();

                currentSlot.allChildSlots.Clear();
                currentSlot.ClearType();
                constructionZoneGM[slot.PosI, slot.PosJ].SetType(currntType, getPartSideConnectors(currntType),
                    dndObject.GetRotatePosition, false);
                // After a single-cell paste, the new part and its neighbours are turned where
                // needed so their connectors meet.
                rotateNearPart(constructionZoneGM[slot.PosI, slot.PosJ]);

                return result;
            }
        }

        /// <summary>
        /// A cabin cell clears the whole 2x2 block at the stored cabin position. For other parts, a
        /// None or Locked button type does nothing, and a multi-cell part also frees its Locked
        /// children. No part is returned to inventory here.
        /// </summary>
        private void clearSlot(BtnPartSlot slot)
        {
            if (constructionZoneGM[slot.PosI, slot.PosJ].CurrentPartType == CoreDataShop.PartType.cabin)
                clearOldCabinPosition(slot.PosI, slot.PosJ);
            else
            {
                // The type comes from the button, while the cabin test above reads the grid cell.
                var partType = slot.CurrentPartType;
                if (partType == CoreDataShop.PartType.None || partType == CoreDataShop.PartType.Locked) return;

                if (partManager.GetPartPref(partType).PartMatrix.Count > 0)
                {
                    foreach (var s in constructionZoneGM[slot.PosI, slot.PosJ].allChildSlots) s.ClearType();

                    constructionZoneGM[slot.PosI, slot.PosJ].allChildSlots.Clear();
                }


                constructionZoneGM[slot.PosI, slot.PosJ].ClearType();
            }
        }

        /// <summary>
        /// When canFreeSlotRotate passes, the slot turns by a single RotateSlot step. Otherwise
        /// slotRotater keeps turning it until a connector matches.
        /// </summary>
        private void rotateSlot(BtnPartSlot slot)
        {
            if (!canRotateThisSlot(slot))
                return;

            if (canFreeSlotRotate(constructionZoneGM[slot.PosI, slot.PosJ]))
                constructionZoneGM[slot.PosI, slot.PosJ].RotateSlot(constructionZoneGM);
            else
                slotRotater(constructionZoneGM[slot.PosI, slot.PosJ]);
        }

        /// <summary>
        /// Builds the four side flags from the part's properties. Types without properties get
        /// false on all four sides.
        /// </summary>
        private Dictionary<CoreData.PartSide, bool> getPartSideConnectors(CoreDataShop.PartType partType)
        {
            var partProperties = partManager.GetPartProperties(partType);
            if (partProperties != null)
                return new Dictionary<CoreData.PartSide, bool>
                {
                    {CoreData.PartSide.bottom, partProperties.Connectors.Bottom},
                    {CoreData.PartSide.top, partProperties.Connectors.Top},
                    {CoreData.PartSide.left, partProperties.Connectors.Left},
                    {CoreData.PartSide.right, partProperties.Connectors.Right}
                };
            return new Dictionary<CoreData.PartSide, bool>
            {
                {CoreData.PartSide.bottom, false},
                {CoreData.PartSide.top, false},
                {CoreData.PartSide.left, false},
                {CoreData.PartSide.right, false}
            };
        }

        /// <summary>
        /// Despite its name, this returns true only for a non-null slot holding a real part (cabin
        /// included). It returns false for null, None and Locked.
        /// </summary>
        private bool partTypeIsNoneLockedNull(PartSlot slot)
        {
            if (slot == null) return false;
            return slot.CurrentPartType != CoreDataShop.PartType.None &&
                   slot.CurrentPartType != CoreDataShop.PartType.Locked;
        }

        /// <summary>
        /// A slot with exactly one connecting neighbour that already matches, and a
        /// NumberOfConnection of 1, is left as it is. Otherwise the slot is turned at least once
        /// and at most five times. The loop stops when canConnect is true or after the fifth call,
        /// when attempts reaches 5.
        /// </summary>
        private void slotRotater(PartSlot slot)
        {
            int numConnections = numberOfConnections(slot);
            if (numConnections == 0) return; //Если некуда подлючать деталь

            if (canConnect(slot) && numConnections == 1 && slot.NumberOfConnection == 1) return;

            int attempts = 0;
            do
            {
                slot.RotateSlot(constructionZoneGM);
                attempts++;
            } while (!canConnect(slot) && attempts <= 4);
        }

        /// <summary>
        /// Returns true when secondSlot holds a real part, lies in the grid, is directly beside
        /// firstSlot, and the two have facing connectors. A null secondSlot gives false. This is
        /// the edge test of the cabin search.
        /// </summary>
        private bool isNearParts(PartSlot firstSlot, PartSlot secondSlot)
        {
            if (partTypeIsNoneLockedNull(secondSlot) && secondSlot.PosI < constrZoneHeight && secondSlot.PosI >= 0 &&
                secondSlot.PosJ < constrZoneWidth && secondSlot.PosJ >= 0 &&
                ((firstSlot.TopConnector && secondSlot.BottomConnector &&
                  firstSlot.PosI + 1 == secondSlot.PosI) ||
                 (firstSlot.BottomConnector && secondSlot.TopConnector &&
                  firstSlot.PosI - 1 == secondSlot.PosI) ||
                 (firstSlot.LeftConnector && secondSlot.RightConnector &&
                  firstSlot.PosJ - 1 == secondSlot.PosJ) ||
                 (firstSlot.RightConnector && secondSlot.LeftConnector &&
                  firstSlot.PosJ + 1 == secondSlot.PosJ)))
                return true;
            return false;
        }


        /// <summary>
        /// Counts, from 0 to 4, the neighbours holding real parts whose connector faces this slot;
        /// this slot's own connectors are ignored. For example, a part at row i+1 with a bottom
        /// connector plus a part at column j+1 with a left connector gives 2.
        /// </summary>
        private int numberOfConnections(PartSlot slot)
        {
            var connections = 0;

            if (slot.PosI + 1 < constrZoneHeight &&
                partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI + 1, slot.PosJ]) &&
                constructionZoneGM[slot.PosI + 1, slot.PosJ].BottomConnector)
                connections++;

            if (slot.PosI - 1 >= 0 && partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI - 1, slot.PosJ]) &&
                constructionZoneGM[slot.PosI - 1, slot.PosJ].TopConnector)
                connections++;

            if (slot.PosJ + 1 < constrZoneWidth && partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI, slot.PosJ + 1]) &&
                constructionZoneGM[slot.PosI, slot.PosJ + 1].LeftConnector)
                connections++;

            if (slot.PosJ - 1 >= 0 && partTypeIsNoneLockedNull(constructionZoneGM[slot.PosI, slot.PosJ - 1]) &&
                constructionZoneGM[slot.PosI, slot.PosJ - 1].RightConnector)
                connections++;
            return connections;
        }

        /// <summary>
        /// Runs a depth-first search along connected parts. IsCovered marks cells on the current
        /// path so the search cannot bounce between two linked cells; it is cleared on the way back
        /// so other paths may pass through. wasFinded stops further work once a cabin is reached.
        /// </summary>
        private void findingCabin(PartSlot cell, int index, ref bool wasFinded)
        {
            if (!partTypeIsNoneLockedNull(cell))
                return;

            if (wasFinded || cell.IsCovered)
                return;

            if (cell.CurrentPartType == CoreDataShop.PartType.cabin)
            {
                wasFinded = true;
                return;
            }

            cell.IsCovered = true;

            // Neighbour offsets as (row, column) pairs, in order: column+1, column-1, row-1,
            // row+1.
            var VerticalEdge = new[] {0, 0, -1, 1};
            var HorizontalEdge = new[] {1, -1, 0, 0};

            for (var i = 0; i < VerticalEdge.Length; i++)
            {
                var partSlot = GetPartSlot(cell.PosI + VerticalEdge[i], cell.PosJ + HorizontalEdge[i]);
                if (isNearParts(cell, partSlot))
                    findingCabin(partSlot, index, ref wasFinded);
            }

            if (cell != null)
                cell.IsCovered = false;
        }

        /// <summary>
        /// The placed slot is handled first, then each in-grid neighbour. A slot missing at least
        /// one connector and not yet connected is passed to slotRotater. A slot with all four
        /// connectors is skipped, because it presents the same sides in every rotation.
        /// </summary>
        private void rotateNearPart(PartSlot slot)
        {
            var rotationSpecified = false;

            if (notHaveAllConnectors(constructionZoneGM[slot.PosI, slot.PosJ]) &&
                !canFreeSlotRotate(slot) && !canConnect(slot)) slotRotater(constructionZoneGM[slot.PosI, slot.PosJ]);

            var VerticalEdge = new[] {1, -1, 0, 0}; //четырехсвязность по горизонтали и вертикали
            var HorizontalEdge = new[] {0, 0, 1, -1};

            for (var i = 0; i < VerticalEdge.Length; i++)
            {
                var posI = slot.PosI + VerticalEdge[i];
                var posJ = slot.PosJ + HorizontalEdge[i];
                if (posI < constrZoneHeight && posI >= 0 && posJ < constrZoneWidth && posJ >= 0)
                    if (notHaveAllConnectors(constructionZoneGM[posI, posJ]) && !rotationSpecified &&
                        !canConnect(constructionZoneGM[posI, posJ]))
                        slotRotater(constructionZoneGM[posI, posJ]);
            }
        }

        /// <summary>
        /// Returns false only for a slot that has all four connectors.
        /// </summary>
        private bool notHaveAllConnectors(PartSlot slot)
        {
            return !(slot.BottomConnector && slot.TopConnector && slot.LeftConnector && slot.RightConnector);
        }

        /// <summary>
        /// The mass is zeroed first, and the clamp holds the following returnPart subtractions at
        /// zero. Every non-None cell, including Locked children and the cabin, goes through
        /// returnPart, which ignores the cabin and types never counted. Each cell is then cleared.
        /// Finally the cabin is placed back at its default position.
        /// </summary>
        private void clearConstructionZone()
        {
            RoverMass = 0;
            CoreData.CarConstructor.PreloadedRoverZoneIsClear = true;

            for (var i = 0; i < constrZoneHeight; i++)
            for (var j = 0; j < constrZoneWidth; j++)
                if (constructionZoneGM[i, j].CurrentPartType != CoreDataShop.PartType.None)
                {
                    returnPart(constructionZoneGM[i, j].CurrentPartType);
                    foreach (var s in constructionZoneGM[i, j].allChildSlots) s.ClearType();

                    constructionZoneGM[i, j].allChildSlots.Clear();
                    constructionZoneGM[i, j].ClearType();
                }

            setCabinPosition();
        }

        /// <summary>
        /// A null slot is passed straight on to the game mode's save.
        /// </summary>
        private void saveConstructionZone(PartSlot slot = null)
        {
            CoreData.gameMode.SaveConstructionZone(constructionZoneGM, slot);
        }

        /// <summary>
        /// Detaches and drops every cell. Afterwards the loops in OnEnable and OnDisable skip the
        /// nulls, and setCabinPosition would create fresh cabin cells.
        /// </summary>
        public void NullConstructionZone()
        {
            for (var i = 0; i < constrZoneHeight; i++)
            for (var j = 0; j < constrZoneWidth; j++)
            {
                if (constructionZoneGM[i, j] != null)
                    constructionZoneGM[i, j].WasUpdated -= slotWasUpdated;

                constructionZoneGM[i, j] = null;
            }
        }

        #region PartFunction

        /// <summary>
        /// The first use of a type adds its key with a count of 1. The mass added comes from
        /// CoreDataShop's price list for that type.
        /// </summary>
        private void usePart(CoreDataShop.PartType partType)
        {
            if (usedParts.ContainsKey(partType))
                usedParts[partType]++;
            else usedParts.Add(partType, 1);

            RoverMass += CoreDataShop.GetPartMass(partType);
            PartWasUsed(partType);
        }

        /// <summary>
        /// The cabin is never returned. A type never used does nothing and raises no event. At a
        /// count of zero, the mass is unchanged but the event still fires. For example, a count of
        /// 2 becomes 1, and the mass drops by one part's mass.
        /// </summary>
        private void returnPart(CoreDataShop.PartType partType)
        {
            if (partType == CoreDataShop.PartType.cabin) return;
            if (usedParts.ContainsKey(partType))
            {
                if (usedParts[partType] > 0)
                {
                    RoverMass -= CoreDataShop.GetPartMass(partType);
                    usedParts[partType]--;
                }

                PartWasUsed(partType);
            }
        }

        private int getCountOfUsedPart(CoreDataShop.PartType partType)
        {
            if (usedParts.ContainsKey(partType))
                return usedParts[partType];
            return 0;
        }

        #endregion

        #region CabinFunction

        /// <summary>
        /// On the 5x10 grid, anchors in rows 0 to 3 and columns 0 to 8 pass the bounds check; row 4
        /// fails because i+1 would be 5. Only Locked cells block placement. Cells holding other
        /// parts are accepted and later overwritten.
        /// </summary>
        private bool checkCabinPosition(int i, int j)
        {
            if (i < 0 || j < 0 || i >= constrZoneHeight || j >= constrZoneWidth || j + 1 >= constrZoneWidth ||
                i + 1 >= constrZoneHeight) return false;

            if ((constructionZoneGM[i, j] != null && constructionZoneGM[i, j].CurrentPartType ==
                                                  CoreDataShop.PartType.Locked)
                || (i < constrZoneHeight && constructionZoneGM[i + 1, j] != null &&
                    constructionZoneGM[i + 1, j].CurrentPartType == CoreDataShop.PartType.Locked)
                || (i < constrZoneHeight && j < constrZoneWidth && constructionZoneGM[i + 1, j + 1] != null &&
                    constructionZoneGM[i + 1, j + 1].CurrentPartType == CoreDataShop.PartType.Locked)
                || (j < constrZoneWidth && constructionZoneGM[i, j + 1] != null &&
                    constructionZoneGM[i, j + 1].CurrentPartType == CoreDataShop.PartType.Locked)) return false;

            return true;
        }

        /// <summary>
        /// The default anchor is floor(5/2) = 2 and floor(10/2) - 1 = 4, giving cells (2,4), (2,5),
        /// (3,4) and (3,5), centred across the columns.
        /// </summary>
        private void setCabinPosition()
        {
            cabinPositionI = (int) Math.Floor(constrZoneHeight / 2d);
            cabinPositionJ = (int) Math.Floor(constrZoneWidth / 2d) - 1;

            setCabinPosition(cabinPositionI, cabinPositionJ);
        }

        /// <summary>
        /// An invalid anchor leaves everything unchanged. Each of the four cells is handled the
        /// same way. A missing cell is created, subscribed and typed. An existing cell returns its
        /// part to inventory, clears the footprint cells of the multi-cell part anchored there, and
        /// is retyped. Row i gets two cabin cells, the second passing true as SetType's last
        /// argument; row i+1 gets two Locked cells.
        /// </summary>
        private void setCabinPosition(int i, int j)
        {
            if (!checkCabinPosition(i, j)) return;

            cabinPositionI = i;
            cabinPositionJ = j;

            if (constructionZoneGM[cabinPositionI, cabinPositionJ] == null)
            {
                var slot = new PartSlot(cabinPositionI, cabinPositionJ);
                // A cell created here did not come from the game mode, so it is subscribed here.
                slot.WasUpdated += slotWasUpdated;
                slot.SetType(CoreDataShop.PartType.cabin, getPartSideConnectors(CoreDataShop.PartType.cabin), 0, false);

                constructionZoneGM[cabinPositionI, cabinPositionJ] =
                    slot;
            }
            else
            {
                // Footprint offsets use the occupant's own rotation and are measured from this
                // cell.
                returnPart(constructionZoneGM[cabinPositionI, cabinPositionJ].CurrentPartType);
                var currentType = constructionZoneGM[cabinPositionI, cabinPositionJ].CurrentPartType;

                if (partManager.GetPartPref(currentType) != null &&
                    partManager.GetPartPref(currentType).PartMatrix.Count > 0)
                    for (var k = 0; k < partManager.GetPartPref(currentType).PartMatrix.Count; k++)
                    {
                        var matrixCell = partManager.GetPartPref(currentType).PartMatrix[k]
                            .GetCellByRotation(constructionZoneGM[cabinPositionI, cabinPositionJ].GetRotatePosition,
                                partManager.GetPartPref(currentType).PartMatrix[k]);
                        var posI = cabinPositionI + matrixCell.Yoffset;
                        var posJ = cabinPositionJ + matrixCell.Xoffset;

                        constructionZoneGM[posI, posJ].ClearType();
                    }

                constructionZoneGM[cabinPositionI, cabinPositionJ].SetType(CoreDataShop.PartType.cabin,
                    getPartSideConnectors(CoreDataShop.PartType.cabin), 0, false);
            }

            if (constructionZoneGM[cabinPositionI, cabinPositionJ + 1] == null)
            {
                var slot = new PartSlot(cabinPositionI, cabinPositionJ + 1);
                slot.WasUpdated += slotWasUpdated;
                slot.SetType(CoreDataShop.PartType.cabin, getPartSideConnectors(CoreDataShop.PartType.cabin), 0, true);

                constructionZoneGM[cabinPositionI, cabinPositionJ + 1] =
                    slot;
            }
            else
            {
                returnPart(constructionZoneGM[cabinPositionI, cabinPositionJ + 1].CurrentPartType);
                var currentType = constructionZoneGM[cabinPositionI, cabinPositionJ + 1].CurrentPartType;

                if (partManager.GetPartPref(currentType) != null &&
                    partManager.GetPartPref(currentType).PartMatrix.Count > 0)
                    for (var k = 0; k < partManager.GetPartPref(currentType).PartMatrix.Count; k++)
                    {
                        var matrixCell = partManager.GetPartPref(currentType).PartMatrix[k]
                            .GetCellByRotation(
                                constructionZoneGM[cabinPositionI, cabinPositionJ + 1].GetRotatePosition,
                                partManager.GetPartPref(currentType).PartMatrix[k]);
                        var posI = cabinPositionI + matrixCell.Yoffset;
                        var posJ = cabinPositionJ + 1 + matrixCell.Xoffset;

                        constructionZoneGM[posI, posJ].ClearType();
                    }

                constructionZoneGM[cabinPositionI, cabinPositionJ + 1].SetType(CoreDataShop.PartType.cabin,
                    getPartSideConnectors(CoreDataShop.PartType.cabin), 0, true);
            }

            if (constructionZoneGM[cabinPositionI + 1, cabinPositionJ] == null)
            {
                var slot = new PartSlot(cabinPositionI + 1, cabinPositionJ);
                slot.WasUpdated += slotWasUpdated;
                slot.SetType(CoreDataShop.PartType.Locked, getPartSideConnectors(CoreDataShop.PartType.Locked),
                    0, false);

                constructionZoneGM[cabinPositionI + 1, cabinPositionJ] =
                    slot;
            }
            else
            {
                returnPart(constructionZoneGM[cabinPositionI + 1, cabinPositionJ].CurrentPartType);
                var currentType = constructionZoneGM[cabinPositionI + 1, cabinPositionJ].CurrentPartType;

                if (partManager.GetPartPref(currentType) != null &&
                    partManager.GetPartPref(currentType).PartMatrix.Count > 0)
                    for (var k = 0; k < partManager.GetPartPref(currentType).PartMatrix.Count; k++)
                    {
                        var matrixCell = partManager.GetPartPref(currentType).PartMatrix[k]
                            .GetCellByRotation(
                                constructionZoneGM[cabinPositionI + 1, cabinPositionJ].GetRotatePosition,
                                partManager.GetPartPref(currentType).PartMatrix[k]);
                        var posI = cabinPositionI + 1 + matrixCell.Yoffset;
                        var posJ = cabinPositionJ + matrixCell.Xoffset;

                        constructionZoneGM[posI, posJ].ClearType();
                    }

                constructionZoneGM[cabinPositionI + 1, cabinPositionJ].SetType(CoreDataShop.PartType.Locked,
                    getPartSideConnectors(CoreDataShop.PartType.Locked), 0, false);
            }

            if (constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1] == null)
            {
                var slot = new PartSlot(cabinPositionI + 1, cabinPositionJ + 1);
                slot.WasUpdated += slotWasUpdated;
                slot.SetType(CoreDataShop.PartType.Locked, getPartSideConnectors(CoreDataShop.PartType.Locked),
                    0, false);

                constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1] =
                    slot;
            }
            else
            {
                returnPart(constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1].CurrentPartType);
                var currentType = constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1].CurrentPartType;

                if (partManager.GetPartPref(currentType) != null &&
                    partManager.GetPartPref(currentType).PartMatrix.Count > 0)
                    for (var k = 0; k < partManager.GetPartPref(currentType).PartMatrix.Count; k++)
                    {
                        var matrixCell = partManager.GetPartPref(currentType).PartMatrix[k]
                            .GetCellByRotation(
                                constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1].GetRotatePosition,
                                partManager.GetPartPref(currentType).PartMatrix[k]);
                        var posI = cabinPositionI + 1 + matrixCell.Yoffset;
                        var posJ = cabinPositionJ + 1 + matrixCell.Xoffset;

                        constructionZoneGM[posI, posJ].ClearType();
                    }

                constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1].SetType(CoreDataShop.PartType.Locked,
                    getPartSideConnectors(CoreDataShop.PartType.Locked), 0, false);
            }
        }

        /// <summary>
        /// Clears the four cells at the stored cabinPositionI and cabinPositionJ; the i and j
        /// arguments are not read. The stored position is left as it is, so GetCabinSlot still
        /// returns the cleared anchor cell.
        /// </summary>
        private void clearOldCabinPosition(int i, int j)
        {
            constructionZoneGM[cabinPositionI, cabinPositionJ].ClearType();
            constructionZoneGM[cabinPositionI, cabinPositionJ + 1].ClearType();
            constructionZoneGM[cabinPositionI + 1, cabinPositionJ].ClearType();
            constructionZoneGM[cabinPositionI + 1, cabinPositionJ + 1].ClearType();
        }

        #endregion

        /// <summary>
        /// Holds four side flags, one per side of a part, and a constructor that sets each of them.
        /// </summary>
        private struct Connections
        {
            public bool top;
            public bool bottom;
            public bool left;
            public bool right;

            public Connections(bool _top, bool _bottom, bool _left, bool _right)
            {
                top = _top;
                bottom = _bottom;
                left = _left;
                right = _right;
            }
        }
    }
}
