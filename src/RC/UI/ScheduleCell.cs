/*
 * Shows one schedule cell as a clickable button that carries a number and an optional overlay
 * image, and widens itself for every tenth index. SetContent drives everything: it writes the
 * index text through CellIndex, picks or hides the overlay through State, then sizes the
 * background sprite. A click is passed on as an event with this cell as sender. On destroy the
 * cell hides its overlay and puts the index text back to the preset font colour.
 */
namespace RC.UI
{
    using UnityEngine;

    //-------------------------------------------------------------------------
    /// <summary>
    /// 스케줄 셀.
    /// </summary>
    //-------------------------------------------------------------------------
    public class ScheduleCell : BaseButton
    {
        //=================================================================================================================
        // Enums, Constants
        //-----------------------------------------------------------------------------------------------------------------
        public enum CellState
        {
            /// <summary>
            /// Hidden is never used as a sprite id; choosing it only switches the overlay image
            /// off.
            /// </summary>
            Hidden = 0,
            /// <summary>
            /// The numeric values of Selected and Complete go straight to SetSprite as sprite ids,
            /// so changing these numbers changes which image the cell shows.
            /// </summary>
            Selected = 28,
            Complete = 29,
        }

        /// <summary>
        /// Edge length of a normal square cell; SetContent doubles the width of every tenth cell
        /// from this value.
        /// </summary>
        public const float CELL_SIZE = 54.0f;

        //=================================================================================================================
        // Variables
        //-----------------------------------------------------------------------------------------------------------------
        #region Variables...
        [SerializeField]
        tk2dSlicedSprite currentCellSprite = null;

        [SerializeField]
        tk2dSprite imageSprite = null;

        [SerializeField]
        tk2dTextMesh indexMesh = null;

        CellState state;
        int cellIndex;
        #endregion // Variables...

        //=================================================================================================================
        // Properties
        //-----------------------------------------------------------------------------------------------------------------
        #region Properties...
        public override float Border
        {
            get { return 0.07f; }
        }

        public CellState State
        {
            get { return this.state; }
            set
            {
                this.state = value;
                // A cast value not listed here is still stored, but the overlay is left exactly as
                // it was.
                switch (this.state)
                {
                    case CellState.Hidden:
                        this.imageSprite.gameObject.SetActive(false);
                        break;
                    case CellState.Selected:
                    case CellState.Complete:
                        this.imageSprite.SetSprite((int)value);
                        this.imageSprite.gameObject.SetActive(true);
                        break;
                }
            }
        }

        public int CellIndex
        {
            get { return this.cellIndex; }
            set
            {
                // The text is rewritten only when the index actually changes, so calling
                // SetContent again with the same index leaves the mesh alone.
                if (this.cellIndex != value)
                {
                    this.cellIndex = value;
                    this.indexMesh.text = this.cellIndex.ToString();
                }
            }
        }
        #endregion // Properties...

        //=================================================================================================================
        // Methods
        //-----------------------------------------------------------------------------------------------------------------
        #region MonoBehaviour_Methods...
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after the base teardown, leaving the overlay hidden and the index text in its
            // default colour.
            setDefaultConfig();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
        }
        #endregion // MonoBehaviour_Methods...

        protected override void onBtnClick(tk2dUIItem item)
        {
            // Passes this cell, not the tk2d item, so listeners can read CellIndex and State from
            // the sender.
            sendOnButtonClickEvent(this);
        }

        protected override void onBtnDown(tk2dUIItem item)
        {

        }

        public void SetContent(int cellIndex, CellState state)
        {
            this.CellIndex = cellIndex;
            this.State = state;
            // Index 7 gives 54 x 54, while index 20 gives 20 % 10 == 0 and so a 108 x 54 cell;
            // index 0 and negative multiples of ten are also wide.
            this.currentCellSprite.dimensions = cellIndex % 10 != 0 ? new Vector2(CELL_SIZE, CELL_SIZE) : new Vector2(CELL_SIZE * 2, CELL_SIZE);
        }

        #region Methods...
        void setDefaultConfig()
        {
            this.State = CellState.Hidden;
            this.indexMesh.color = ColorPresets.SCHEDULE_CELL_FONT_COLOR;
        }
        #endregion // Methods...
    }
}
// namespace RC.UI
