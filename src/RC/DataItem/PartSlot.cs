/*
 * Holds one cell of a grid of part slots: the part type in it, its rotation in degrees, whether
 * its image is hidden, and which of its four sides carry connectors. SetType, SetLockedType and
 * ClearType replace that state. RotateSlot turns the part a quarter turn and marks the grid cells
 * it now covers as Locked children. Every change ends by raising WasUpdated, and the type setters
 * also raise it on each child.
 */
using System;
using System.Collections.Generic;
using RC.CarElement;
using UnityEngine;

namespace RC.DataItem
{
    public class PartSlot
    {
        /// <summary>
        /// Preset to an empty delegate so it can be raised with no subscriber; handlers receive the
        /// slot that changed.
        /// </summary>
        public Action<PartSlot> WasUpdated = delegate(PartSlot partSlot) { };

        public bool TopConnector;
        public bool BottomConnector;
        public bool LeftConnector;
        public bool RightConnector;
        /// <summary>
        /// Count of true entries in the dictionary given to SetType; turning only moves flags, and
        /// ClearType leaves this count as it was.
        /// </summary>
        public int NumberOfConnection;
        public int PosI;
        public int PosJ;
        public bool IsCovered;
        private CoreDataShop.PartType partType;
        private float rotatePosition;
        private bool imageHidden;
        public List<PartSlot> allChildSlots = new List<PartSlot>();
        public PartSlot(int posI, int posJ)
        {
            this.PosI = posI;
            this.PosJ = posJ;
        }

        public CoreDataShop.PartType CurrentPartType
        {
            get
            {
                return partType;
            }
        }

        public float GetRotatePosition
        {
            get
            {
                return rotatePosition;
            }
        }

        public bool ImageHidden
        {
            get
            {
                return imageHidden;
            }
        }
        /// <summary>
        /// The dictionary describes the part unrotated and must hold all four sides, since each is
        /// read by key; a count under four only logs and does not stop the lookups. Flags are
        /// stored first and then turned to match rotatePosition, so at 90 a part with only a top
        /// connector ends with only a left one.
        /// </summary>
        public void SetType(CoreDataShop.PartType partType, Dictionary<CoreData.PartSide, bool> connectors, float rotatePosition = 0f, bool hideImage = false)
        {
            this.rotatePosition = rotatePosition;
            imageHidden = hideImage;
            if (connectors.Count < 4)
            {
                Debug.LogWarning("PartSlot.SetType : Type of part: " + partType + " have not connectors.");
            }

            this.TopConnector = connectors[CoreData.PartSide.top];
            this.BottomConnector = connectors[CoreData.PartSide.bottom];
            this.LeftConnector = connectors[CoreData.PartSide.left];
            this.RightConnector = connectors[CoreData.PartSide.right];
            NumberOfConnection = 0;
            foreach (KeyValuePair<CoreData.PartSide, bool> side in connectors)
            {
                if (side.Value)
                {
                    NumberOfConnection++;
                }
            }

            this.partType = partType;
            rotatePartConnectors();
            WasUpdated(this);
            // Only children already linked are notified; the child list itself is rebuilt only by
            // RotateSlot.
            if (allChildSlots != null && allChildSlots.Count > 0)
            {
                foreach (PartSlot s in allChildSlots)
                {
                    s.WasUpdated(s);
                }
            }
        }

        /// <summary>
        /// Changes type, rotation and image flag but keeps the connector flags and
        /// NumberOfConnection; RotateSlot uses it to mark cells covered by another slot's part.
        /// </summary>
        public void SetLockedType(CoreDataShop.PartType partType, float rotatePosition = 0f, bool hideImage = false)
        {
            this.rotatePosition = rotatePosition;
            imageHidden = hideImage;
           
            this.partType = partType;
          
            WasUpdated(this);
            if (allChildSlots != null && allChildSlots.Count > 0)
            {
                foreach (PartSlot s in allChildSlots)
                {
                    s.WasUpdated(s);
                }
            }
        }

        /// <summary>
        /// Notifies only this slot; NumberOfConnection and allChildSlots are left unchanged.
        /// </summary>
        public void ClearType()
        {
            partType = CoreDataShop.PartType.None;
            rotatePosition = 0;
            imageHidden = false;
            TopConnector = false;
            BottomConnector = false;
            LeftConnector = false;
            RightConnector = false;
            WasUpdated(this);
        }

        /// <summary>
        /// Releases every previous child, then for a real part walks the prefab's PartMatrix to
        /// find the cells covered at the new angle; PosI is the row and PosJ the column.
        /// </summary>
        public void RotateSlot(PartSlot[,] constructionZoneGM)
        {
            rotatePosition += 90f;
            // Connectors turn before the wrap check, so going from 270 to 360 still does the
            // fourth shift that restores the original layout.
            rotateConnectorsOnce();
            if (rotatePosition >= 360f)
            {
                rotatePosition = 0f;
            }

            foreach(PartSlot s in allChildSlots)
            {
                s.ClearType();
            }
            allChildSlots.Clear();
            if (this.CurrentPartType != CoreDataShop.PartType.Locked && this.CurrentPartType != CoreDataShop.PartType.None)
            {
                Part part = GameController.Instance.partManager.GetPartPref(this.CurrentPartType);
                for (int i = 0; i < part.PartMatrix.Count; i++)
                {
                    var cell = part.PartMatrix[i].GetCellByRotation(this.GetRotatePosition, part.PartMatrix[i]);
                    var slot = constructionZoneGM[this.PosI + cell.Yoffset, this.PosJ + cell.Xoffset];
                    // The part that sat in a covered cell is handed back to the rover data model
                    // before the cell becomes Locked.
                    GameController.Instance.roverDataModel.ReturnPart(slot.CurrentPartType);
                    foreach (PartSlot cs in slot.allChildSlots)
                    {
                        if (!this.allChildSlots.Contains(cs))
                        {
                            cs.ClearType();
                        }
                    }
                    slot.SetLockedType(CoreDataShop.PartType.Locked, slot.rotatePosition, hideImage: false);
                    this.allChildSlots.Add(constructionZoneGM[this.PosI + cell.Yoffset, this.PosJ + cell.Xoffset]);
                    slot.WasUpdated(slot);
                }
            }
            WasUpdated(this);
        }

        private void rotatePartConnectors()
        {
            // The cast binds before the division, so 270f gives 270 / 90 = 3 shifts and 0f gives
            // none.
            for (int i = 0; i < (int)rotatePosition / 90; i++)
            {
                rotateConnectorsOnce();
            }
        }

        private void rotateConnectorsOnce()
        {
            // Shifts one place in Top, Right, Bottom, Left order: new Top is old Right, new Right
            // old Bottom, new Bottom old Left, new Left old Top.
            var a = new bool[] { TopConnector, RightConnector, BottomConnector, LeftConnector };
            var tmp = a[0];
            for (var i = 0; i < a.Length - 1; i++)
            {
                a[i] = a[i + 1];
            }
            a[a.Length - 1] = tmp;
            TopConnector = a[0];
            RightConnector = a[1];
            BottomConnector = a[2];
            LeftConnector = a[3];
        }
    }
}
