/*
 * Builds the player's rover from the design grid and rebuilds it at checkpoints. On
 * GameController.GameIsRunning it clears RoverImpact, reads cell positions from the build-area
 * view, and instantiates the cabin and every other placed part from RoverDataModel. It then raises
 * OnRoverIsBuilding, links parts outward from the cabin by a depth-first walk, disables parts the
 * walk never reached, and raises OnRoverIsBuilded. On CheckpointLevelEnd.OnCheckpointStartLoading
 * it destroys the current parts and recreates only the cells saved for the checkpoint, offset by
 * the checkpoint's start position. Cells are addressed as (i, j), row then column, in a 5 by 10
 * zone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RC.CarElement;
using UnityEngine;
using RC.DataItem;
using RC.UI;

namespace RC
{
    sealed class RoverBuilder : MonoBehaviour
    {
        /// <summary>
        /// Parent container handed to each part's SetProperty when it is placed.
        /// </summary>
        [SerializeField] private Transform carContainerTr;
        [SerializeField] private RoverImpact roverImpact;
        [SerializeField] private PartManager partManager;
        [SerializeField] private RoverDataModel roverDataModel;
        [SerializeField] private BuildAreaUIView buildAreaUIView;
        [SerializeField] public float JointStiffness = 40;

        /// <summary>
        /// Both events start with an empty delegate, so raising them with no subscribers does
        /// nothing. OnRoverIsBuilding fires after parts are created but before they are connected,
        /// which is when PerkController applies its perks.
        /// </summary>
        public static Action OnRoverIsBuilded = delegate { };
        public static Action OnRoverIsBuilding = delegate {  };
        
        /// <summary>
        /// Local position for each cell, indexed [row, column]. Each normal build replaces it from
        /// the build-area view, while checkpoint rebuilds reuse it unchanged, so a checkpoint
        /// rebuild relies on an earlier normal build having filled it.
        /// </summary>
        private Vector3[,] matrixOfPartPositions = new Vector3[5, 10];
        /// <summary>
        /// Cabin row and left column; the cabin also fills column cabinPositionJ + 1.
        /// </summary>
        private int cabinPositionI;
        private int cabinPositionJ;
        /// <summary>
        /// Zone size used by every grid loop; Awake sets it to match the 5 by 10 arrays.
        /// </summary>
        private int constrZoneHeight;
        private int constrZoneWidth;
        public static List<Part> CheckPointSavedRoverParts = new List<Part>();
        
        private static RoverBuilder instanceCache;
        
        public static RoverBuilder Instance
        {
            get
            {
                return instanceCache;
            }
        }

        #region UNITYMETHODS
        void Awake()
        {
            constrZoneHeight = 5;
            constrZoneWidth = 10;
            // Keeps the first RoverBuilder to wake; later instances leave the cache unchanged.
            if (instanceCache == null)
            {
                instanceCache = gameObject.GetComponent<RoverBuilder>();
            }
        }

        private void OnEnable()
        {
            GameController.GameIsRunning += buildCar;
            CheckpointLevelEnd.OnCheckpointStartLoading += CheckPointLoadParts;
        }

        private void OnDisable()
        {
            GameController.GameIsRunning -= buildCar;
            CheckpointLevelEnd.OnCheckpointStartLoading -= CheckPointLoadParts;
        }
        #endregion

        private void buildCar()
        {
            startCarBuilder();
        }

        private void buildCarFromCheckpoint()
        {
            startCarBuilderFromCheckPoint();
        }

        /// <summary>
        /// Rebuilds from CheckPoint.LastTakenCheckpoint rather than the argument, then counts one
        /// more try on that checkpoint.
        /// </summary>
        public void CheckPointLoadParts(CheckPoint checkPoint)
        {
            buildCarFromCheckpoint();
            CheckPoint.LastTakenCheckpoint.countOfTry++;
        }

        #region BuildСar

        /// <summary>
        /// Order matters here. Parts must exist before perks run on OnRoverIsBuilding, and the
        /// connection walk must finish before unreached parts are switched off, because that step
        /// reads the PartIndex the walk assigns.
        /// </summary>
        private void startCarBuilder()
        {
            RoverImpact.ClearRoverParts();
            matrixOfPartPositions = buildAreaUIView.GetMatrixOfPartPositions();
            ganarateCarComponents();
            OnRoverIsBuilding?.Invoke();
            startConnectingRoverParts();
            turnOffNotConnectedComponent(); 
            OnRoverIsBuilded?.Invoke();
            // Started by name, so renaming tutorialSplashShow breaks this call without a compile
            // error.
            StartCoroutine("tutorialSplashShow");
        }
        
        /// <summary>
        /// Replaces parts with the game time scale at 0 and skips turnOffNotConnectedComponent.
        /// Afterwards it hides broken pieces, sets the game state to returnToGame and restores time
        /// scale 1.
        /// </summary>
        private void startCarBuilderFromCheckPoint()
        {
            RoverImpact.ClearRoverParts();
            CoreDataOptions.GameTimeScale = 0;
            ganarateCarComponentsFromCheckpoint();
            OnRoverIsBuilding?.Invoke();
            startConnectingRoverParts();
            OnRoverIsBuilded?.Invoke();
            DestroyBrokenPartsOnScene();
            CoreData.gameState = CoreData.GameState.returnToGame;
            CoreDataOptions.GameTimeScale = 1;
        }

        /// <summary>
        /// Waits one physics step, then opens tutorial splash 3 on the first race. If at least one
        /// turbine is active and the PlayerPrefs key is missing, it waits 0.1 s, opens splash 4 and
        /// sets the key, so that splash appears only once on a device.
        /// </summary>
        IEnumerator tutorialSplashShow()
        {
            yield return new WaitForFixedUpdate();
            if (CoreData.MainData.TotalRaceCount == 1)
            {
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_3);
            }
            if (RoverImpact.GetCountOfActivePart(CoreDataShop.PartType.turbine) > 0 && !PlayerPrefs.HasKey("IsTutorialSplashBoost"))
            {
                yield return new WaitForSeconds(0.1f);
                SplashController.Instance.RegisterOpenedSplash(SplashController.SplashNames.SplashTutorial_4);
                PlayerPrefs.SetInt("IsTutorialSplashBoost",1);
            }
            yield return null;
        }

        /// <summary>
        /// The cabin is built first because it sets cabinPositionI/J, where the connection walk
        /// starts. Slots that are null, Locked, None or cabin are skipped, so the cabin is not
        /// created twice.
        /// </summary>
        private void ganarateCarComponents()
        {
            buildRoverCabin();
            for (int i = 0; i < constrZoneHeight; i++)
            {
                for (int j = 0; j < constrZoneWidth; j++)
                {
                    var partSlot = roverDataModel.GetPartSlot(i, j);
                    if (partSlot == null || partSlot.CurrentPartType == CoreDataShop.PartType.Locked ||
                        partSlot.CurrentPartType == CoreDataShop.PartType.None ||
                        partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
                        continue;
                    var part = instantiatePart(partSlot);
                    if (part != null)
                    {
                        // Id encodes the cell as row * 10 + column; for example, row 2, column 3
                        // gives 23. This relies on the zone being 10 columns wide.
                        part.Id = i * 10 + j;
                        roverImpact.AddRoverPart(i, j, part);
                    }
                    else
                    {
                        Debug.LogWarning("RoverBuilder.ganarateCarComponents : part " + partSlot.CurrentPartType + " not created");
                    }
                }
            }
        }

        private void ganarateCarComponentsFromCheckpoint()
        {

            for (int i = 0; i < constrZoneHeight; i++)
            {
                for (int j = 0; j < constrZoneWidth; j++)
                {
                    // Destroys every part object still in the grid before recreating; Unity
                    // carries out Destroy at the end of the frame.
                    if (roverImpact.carPartsArray[i, j] != null)
                    {
                        Destroy(roverImpact.carPartsArray[i, j].gameObject);
                    }
                }
            }

            CoreDataOptions.GameTimeScale = 0;
            // The cabin is always recreated, whatever the saved flags say.
            buildRoverCabin(CheckPoint.LastTakenCheckpoint);
            for (int i = 0; i < constrZoneHeight; i++)
            {
                for (int j = 0; j < constrZoneWidth; j++)
                {
                    var partSlot = roverDataModel.GetPartSlot(i, j);
                    if (partSlot == null || partSlot.CurrentPartType == CoreDataShop.PartType.Locked ||
                        partSlot.CurrentPartType == CoreDataShop.PartType.None ||
                        partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
                        continue;
                    
                    // Only cells flagged in the checkpoint save are recreated; cells whose flag is
                    // false stay empty.
                    if (RoverImpact.CheckPointsSavedcarPartsArray[i,j])
                    {
                        var part = instantiatePart(partSlot, CheckPoint.LastTakenCheckpoint);
                        if (part != null)
                        {
                            part.Id = i * 10 + j;
                            roverImpact.AddRoverPart(i, j, part);
                        }
                        else
                        {
                            Debug.LogWarning("RoverBuilder.ganarateCarComponentsFromCheckpoint : part " + partSlot.CurrentPartType + " not created");
                        }
                    }
                }
            }
            CoreDataOptions.GameTimeScale = 1;
        }

        /// <summary>
        /// Deactivates every active object tagged as broken, then the active Cabin-tagged objects
        /// on layer 13; Cabin-tagged objects on other layers stay active.
        /// </summary>
        private void DestroyBrokenPartsOnScene()
        {
            var brokenObjects = GameObject.FindGameObjectsWithTag(TagPresets.BrokenObject);
            foreach (var objects in brokenObjects)
            {
                if (objects.activeSelf)
                {
                    objects.gameObject.SetActive(false);
                }
            }
            brokenObjects = GameObject.FindGameObjectsWithTag(TagPresets.Cabin);
            foreach (var objects in brokenObjects)
            {
                if (objects.activeSelf && objects.layer == 13)
                {
                    objects.gameObject.SetActive(false);
                }
            }
        }

        private void buildRoverCabin()
        {
            // The cabin position arrives as a vector whose x is the row and y the column,
            // truncated to int.
            cabinPositionI = (int)roverDataModel.GetCabinPosition().x;
            cabinPositionJ = (int)roverDataModel.GetCabinPosition().y;
            var part = instantiatePart(roverDataModel.GetCabinSlot());
            if (part != null)
            {
                part.Id = cabinPositionI * 10 + cabinPositionJ;
                // The same cabin is stored in its cell and in the cell to its right because it
                // spans two columns, so lookups at either cell return it.
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ, part);
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ + 1, part);
            }
            else
            {
                Debug.LogWarning("RoverBuilder.buildRoverCabin : Cabin not created");
            }
        
        }
        
        private void buildRoverCabin(CheckPoint checkPoint)
        {
            cabinPositionI = (int)roverDataModel.GetCabinPosition().x;
            cabinPositionJ = (int)roverDataModel.GetCabinPosition().y;
            var part = instantiatePart(roverDataModel.GetCabinSlot(), checkPoint);
            if (part != null)
            {
                part.Id = cabinPositionI * 10 + cabinPositionJ;
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ, part);
                roverImpact.AddRoverPart(cabinPositionI, cabinPositionJ + 1, part);
            }
            else
            {
                Debug.LogWarning("RoverBuilder.buildRoverCabin : Cabin not created");
            }
        
        }

        private Part instantiatePart(PartSlot partSlot)
        {
            //get base model
            Part model = partManager.GetPartPref(partSlot.CurrentPartType);
            if (model == null)
            {
                Debug.LogWarning("RoverBuilder.instantiatePart : Part " + partSlot.CurrentPartType + " not found in part prefabs.");
                return null;
            }

            GameObject partGo = Instantiate(model.gameObject);
            // PosI and PosJ must lie inside the position matrix, or the lookup throws.
            Vector3 localPos = matrixOfPartPositions[partSlot.PosI, partSlot.PosJ];
            if (partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
                localPos += new Vector3(0.64f, 0.65f, 0f);

            Part partModel = partGo.GetComponent<Part>();
            partModel.Properties.SetProperty(localPos, partSlot.GetRotatePosition,carContainerTr,partModel.Info.Type);
            // New parts start enabled; turnOffNotConnectedComponent may disable them after the
            // walk.
            partModel.Properties.SpecialPhysics.PartIsEnable = true;
            return partModel;
        }

        /// <summary>
        /// Same as the overload above, except the cell position is shifted by LastTakenCheckpoint's
        /// start position; the checkPoint argument itself is not read.
        /// </summary>
        private Part instantiatePart(PartSlot partSlot, CheckPoint checkPoint) //for Checkpoint Respawn only
        {
            //get base model
            Part model = partManager.GetPartPref(partSlot.CurrentPartType);
            if (model == null)
            {
                Debug.LogWarning("RoverBuilder.instantiatePart : Part " + partSlot.CurrentPartType + " not found in part prefabs.");
                return null;
            }

            GameObject partGo = Instantiate(model.gameObject);
            Vector3 localPos = matrixOfPartPositions[partSlot.PosI, partSlot.PosJ] + CheckPoint.LastTakenCheckpoint.RoverStartPosition();
            if (partSlot.CurrentPartType == CoreDataShop.PartType.cabin)
                localPos += new Vector3(0.64f, 0.65f, 0f);

            Part partModel = partGo.GetComponent<Part>();
            partModel.Properties.SetProperty(localPos, partSlot.GetRotatePosition, carContainerTr, partModel.Info.Type);
            partModel.Properties.SpecialPhysics.PartIsEnable = true;
            return partModel;
        }

        #endregion
        #region Connect Car
        private void startConnectingRoverParts()
        {
            int index = 1;
            // Starts the walk at the cabin's left cell with index 1.
            connectingRoverParts(cabinPositionI, cabinPositionJ, index);
        }

        /// <summary>
        /// Depth-first walk in which a PartIndex of 0 means not yet reached. The part gets the
        /// current index and its neighbours get index + 1, so the number records depth along the
        /// first path that reached it. An already indexed part ends the branch unless nearCabin is
        /// set, which lets the cabin's neighbours be entered again. Example: cabin 1, a wheel
        /// touching it 2, a part beyond the wheel 3.
        /// </summary>
        private void connectingRoverParts(int i, int j, int index, bool nearCabin = false)
        {
            Part selectPart = roverImpact.GetRoverPart(i, j);
            if (selectPart == null || (selectPart.PartIndex != 0 && nearCabin == false))
                return;
            selectPart.PartIndex = index;
            index++;
            if (selectPart.Info.Type == CoreDataShop.PartType.cabin)
            {
                // The cabin has four fixed neighbours: left of its left cell, below both of its
                // cells, and right of its right cell. For example, a cabin at (1, 4) checks (1,
                // 3), (0, 4), (0, 5) and (1, 6); cells above it are not checked.
                if (cabinPositionJ - 1 >= 0)
                    connectingParts(cabinPositionI, cabinPositionJ - 1, index, PartProperties.PartConnectorSide.Left, ref selectPart);
                if (cabinPositionI - 1 >= 0)
                    connectingParts(cabinPositionI - 1, cabinPositionJ, index, PartProperties.PartConnectorSide.Bottom, ref selectPart);
                if (cabinPositionI - 1 >= 0)
                    connectingParts(cabinPositionI - 1, cabinPositionJ + 1, index, PartProperties.PartConnectorSide.Bottom, ref selectPart);
                if (cabinPositionJ + 2 < constrZoneWidth)
                    connectingParts(cabinPositionI, cabinPositionJ + 2, index, PartProperties.PartConnectorSide.Right, ref selectPart);
            }
            else
            {
                // These offsets pair by position with listSides: row + 1 is Top, row - 1 Bottom,
                // column + 1 Right and column - 1 Left, so row numbers grow upward.
                int[] arrayI = {1, -1, 0, 0};
                int[] arrayJ = {0, 0, 1, -1};
                PartProperties.PartConnectorSide[] listSides =
                {
                    PartProperties.PartConnectorSide.Top, PartProperties.PartConnectorSide.Bottom,
                    PartProperties.PartConnectorSide.Right, PartProperties.PartConnectorSide.Left
                };
                for (int id = 0; id < arrayI.Length; id++)
                {
                    int objI = i + arrayI[id];
                    int objJ = j + arrayJ[id];
                    // Skips neighbours outside the zone, for example column -1 for a part in
                    // column 0.
                    if (objI < constrZoneHeight && objI >= 0 && objJ < constrZoneWidth && objJ >= 0)
                        connectingParts(objI, objJ, index, listSides[id], ref selectPart);
                }
            }
        }

        /// <summary>
        /// Links roverPart to the part at (i, j) only if the connector accepts the pair on the
        /// given side, then continues the walk from that part. An empty cell or a refused
        /// connection ends the branch.
        /// </summary>
        private void connectingParts(int i, int j, int index, PartProperties.PartConnectorSide side,
            ref Part roverPart)
        {
            Part part = roverImpact.GetRoverPart(i, j);
            if (part == null)
                return;
            if (roverPart.Connector.CanConnectParts(roverPart, part, side))
            {
                roverPart.Connector.ConnectPart(roverPart, part);
                if (roverPart.Info.Type == CoreDataShop.PartType.cabin)
                    connectingRoverParts(i, j, index, true);
                else
                    connectingRoverParts(i, j, index);
            }
        }

        /// <summary>
        /// Any part left at PartIndex 0 was not reached from the cabin. It is disabled and its type
        /// is passed to RoverImpact.DeleteActivePart.
        /// </summary>
        private void turnOffNotConnectedComponent()
        {
            for (int i = 0; i < constrZoneHeight; i++)
            {
                for (int j = 0; j < constrZoneWidth; j++)
                {
                    if (roverImpact.GetRoverPart(i, j) != null && roverImpact.GetRoverPart(i, j).PartIndex == 0)
                    {
                        roverImpact.GetRoverPart(i, j).Properties.SpecialPhysics.PartIsEnable = false;
                        RoverImpact.DeleteActivePart(roverImpact.GetRoverPart(i, j).Info.Type);
                    }
                }
            }
        }
        #endregion
    }
}
