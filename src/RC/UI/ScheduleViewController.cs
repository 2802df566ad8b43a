/*
 * Builds a fixed grid of schedule cells when the object wakes and forwards each cell's click as a
 * single ClickOnShedule event carrying the cell's index. UpdateShedule numbers the cells row by
 * row from a start index and sets each cell's state relative to the current day. Each cell's
 * "Index" child is moved under a shared root, whose static sprite batcher is rebuilt after the
 * grid is built and after every update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace RC.UI
{
    public class ScheduleViewController : MonoBehaviour
    {
        [SerializeField] private int rowCount;
        [SerializeField] private int columnCount;
        [SerializeField] private ScheduleCell scheduleCellPref;
        [SerializeField] private Transform contentObj;

        [SerializeField] private Transform materialContentObj;
        [SerializeField] private Transform textMeshRoot;

        public enum DailyState
        {
            Normal, NotAwalible, NotLoaded
        }

        public int RowCount { get { return rowCount; } }
        public int ColumnCount { get { return columnCount; } }

        private List<List<ScheduleCell>> scheduleCells = new List<List<ScheduleCell>>();
        public List<List<ScheduleCell>> ScheduleCells { get { return scheduleCells; } }

        private const float CELL_OFFSET_OX = -5.64f;
        private const float CELL_OFFSET_OY = +2.54f;

        /// <summary>
        /// Starts with an empty handler so raising it with no subscribers does not throw.
        /// </summary>
        public event Action<int> ClickOnShedule = delegate { };

        private void OnDestroy()
        {
            // Assumes the full rowCount by columnCount grid that initShedule built in Awake.
            for (int y = 0; y < rowCount; y++)
                for (int x = 0; x < columnCount; x++)
                    scheduleCells[y][x].OnButtonClick -= clickOnCell;
        }


        private void Awake()
        {
            setDefaultConfig();
            initShedule();
        }

        private void clickOnCell(object sender)
        {
            ScheduleCell cell = (ScheduleCell)sender;
            ClickOnShedule(cell.CellIndex);
        }

        private void setDefaultConfig()
        {
            materialContentObj.gameObject.SetActive(false);
        }

        private void initShedule()
        {
            for (int y = 0; y < rowCount; y++)
            {
                List<ScheduleCell> scheduleRow = new List<ScheduleCell>();
                for (int x = 0; x < columnCount; x++)
                {
                    ScheduleCell scheduleCell = Instantiate(scheduleCellPref);
                    scheduleCell.OnButtonClick += clickOnCell;
                    scheduleCell.transform.parent = contentObj;
                    // Cells step by their size minus the border, so neighbouring borders overlap;
                    // rows go downward from the fixed top-left offset.
                    scheduleCell.transform.localPosition = new Vector3(CELL_OFFSET_OX + (scheduleCell.Width - scheduleCell.Border) * x, CELL_OFFSET_OY - (scheduleCell.Height - scheduleCell.Border) * y, 0);
                    scheduleRow.Add(scheduleCell);
                    // Moving the index text under the shared root lets the batcher below combine
                    // all of them.
                    scheduleCell.transform.Find("Index").parent = textMeshRoot;
                }
                scheduleCells.Add(scheduleRow);
            }
            textMeshRoot.GetComponent<tk2dStaticSpriteBatcher>().Build();
        }

        public void UpdateShedule(int dayIndex, DailyState dailyState, int startIndex = 1)
        {
            // Numbering runs row-major: with 7 columns and startIndex 1, the second row starts at
            // 8.
            int index = startIndex;
            for (int y = 0; y < rowCount; y++)
            {
                for (int x = 0; x < columnCount; x++)
                {
                    // With dayIndex 3 and startIndex 1, cells 1 and 2 are Complete. Cell 3 is
                    // Selected only in the Normal state and is otherwise Hidden, as are all later
                    // cells.
                    if (index < dayIndex)
                        scheduleCells[y][x].State = ScheduleCell.CellState.Complete;
                    else if (index == dayIndex && dailyState == DailyState.Normal)
                        scheduleCells[y][x].State = ScheduleCell.CellState.Selected;
                    else
                        scheduleCells[y][x].State = ScheduleCell.CellState.Hidden;

                    scheduleCells[y][x].CellIndex = index;
                    index++;
                }
            }
            textMeshRoot.GetComponent<tk2dStaticSpriteBatcher>().Build();
        }
    }
}
