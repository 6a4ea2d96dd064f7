/*
 * Runs one stage of a sliding-block puzzle. Start loads a StageData asset, lays out the frame, and
 * fills m_BlockArray with blocks, two-by-two characters and pistons. m_BlockArray is indexed
 * [column, row], with row 0 at the top. Goals are created alongside but kept in their own list.
 * When UpdateGame is called, input moves a grid cursor, slides every row left or right, or erases
 * the same-colored group under the cursor. Each slide or erase ends in DownMoveBlocks, which
 * applies gravity and then checks spikes, keys and goals, calling itself again after a key or goal
 * until the board settles. m_Step gates every step, and results leave through the public Action
 * fields.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
using ZalneLia.Foundation;
using System.Collections;

namespace Escape
{
    //ゲーム全体の進行を管理する
    public class EscapeManager : MonoBehaviour
    {
        #region プロパティ

        /// <summary>
        /// Returns the cached manager, searching the scene with FindObjectOfType when nothing is
        /// cached or the cached object has been destroyed; the result is null if the scene holds no
        /// EscapeManager.
        /// </summary>
        public static EscapeManager Instance
        {
            get
            {
                if (s_Instance == null || s_Instance.gameObject == null)
                {
                    s_Instance = FindObjectOfType<EscapeManager>();
                }
                return s_Instance;
            }
        }
        /// <summary>
        /// Template block whose local position is the grid origin: cell (col, row) sits at its x
        /// plus 0.64 * col and its y minus 0.64 * row.
        /// </summary>
        public Block BaseBlock
        {
            get { return m_baseBlock; }
        }

        /// <summary>
        /// Only the Playing step accepts slides and block selection. Wait, used while animations
        /// and delayed checks run, blocks them, but UpdateGame still reads input in Wait, so the
        /// cursor can keep moving.
        /// </summary>
        public bool IsControllable
        {
            get { return (m_Step == Step.Playing); }
        }

        /// <summary>
        /// These six flags are set by CheckTutorialBlock while the stage is built and are never
        /// cleared here; they report which special block kinds the stage contains.
        /// </summary>
        public bool IsSetBlackBlock
        {
            get { return m_IsSetBlackBlock; }
        }

        public bool IsSetWallBlock
        {
            get { return m_IsSetWallBlock; }
        }

        public bool IsSetSpikeBlock
        {
            get { return m_IsSetSpikeBlock; }
        }

        public bool IsSetKeyBlock
        {
            get { return m_IsSetKeyBlock; }
        }

        public bool IsSetBoxBlock
        {
            get { return m_IsSetBoxBlock; }
        }

        public bool IsSetPistonBlock
        {
            get { return m_IsSetPistonBlock; }
        }
        #endregion

        #region スライド処理(右)
        /// <summary>
        /// Entry point for a rightward slide, ignored outside Playing; RightMoveBlocks repeats the
        /// same test, so calling it directly is gated the same way.
        /// </summary>
        public void OnSelectRightSlide()
        {
            if (!IsControllable)
            {
                return;
            }
            RightMoveBlocks();
        }
        #endregion

        #region スライド処理(左)
        /// <summary>
        /// Entry point for a leftward slide with the same gate as the right slide.
        /// </summary>
        public void OnSelectLeftSlide()
        {
            if (!IsControllable)
            {
                return;
            }
            LeftMoveBlocks();
        }
        #endregion

        #region カーソルの初期化
        /// <summary>
        /// Puts the cursor on m_CursorBlock at once, without the tween FocusBlockCursor uses. It is
        /// made visible only when the last input was not the mouse; otherwise its visibility is
        /// left as it is.
        /// </summary>
        public void InitializeCursor()
        {
            if (!InputManager.Instance.IsIuputMouse)
            {
                imgBlockCursor.gameObject.SetActive(true);
            }
            Vector2 pos = GetFocusPosition(m_CursorBlock.x, m_CursorBlock.y);
            imgBlockCursor.transform.localPosition = pos;
        }
        #endregion

        #region Blockが選択された場合
        /// <summary>
        /// Confirm action: erases the group under the cursor through SelectBlock. Empty cells and
        /// the Wait step are rejected first, and the IsControllable test then also rejects Start,
        /// Pause, Clear and GameOver.
        /// </summary>
        void OnSelectBlock()
        {

            if (SelectedBlock == null || m_Step == Step.Wait)
            {
                return;
            }

            if (!IsControllable)
            {
                return;
            }

            SelectBlock(SelectedBlock);

            // When no Normal blocks remain the cursor is hidden. m_IsPerfectBlock, set in
            // DeleteChainBlocks at that moment, also makes the arrow handlers return before they
            // can show it again.
            if (m_NormalBlockCount <= 0)
            {
                UnfocusBlockCursor();
                return;
            }
        }
        #endregion

        #region 上下左右キー制御
        //対象とするポイントを右側に移動する
        void OnSelectRightGrid()
        {
            // In the perfect state every cursor move is ignored.
            if (m_IsPerfectBlock)
            {
                return;
            }
            // The cursor wraps: with stageWidth 8, moving right from x = 7 gives x = 0.
            if (m_CursorBlock.x + 1 >= m_StageData.stageWidth)
            {
                m_CursorBlock.x = 0;
            }
            else
            {
                m_CursorBlock.x++;
            }
            // SelectedBlock is read after the move, so the highlight follows the block in the new
            // cell.
            FocusBlockCursor(SelectedBlock);
            Res.Play(Res.SE.MouseOver);
        }

        //対象とするポイントを左側に移動する
        void OnSelectLeftGrid()
        {
            if (m_IsPerfectBlock)
            {
                return;
            }
            // Wraps from column 0 to the last column, stageWidth - 1.
            if (m_CursorBlock.x - 1 < 0)
            {
                m_CursorBlock.x = m_StageData.stageWidth - 1;
            }
            else
            {

                m_CursorBlock.x--;
            }
            FocusBlockCursor(SelectedBlock);
            Res.Play(Res.SE.MouseOver);
        }

        //対象とするポイントを上側に移動する
        void OnSelectUpGrid()
        {
            if (m_IsPerfectBlock)
            {
                return;
            }
            // Row 0 is the top row, so moving up from it wraps to the bottom row, stageHeight - 1.
            if (m_CursorBlock.y - 1 < 0)
            {
                m_CursorBlock.y = m_StageData.stageHeight - 1;
            }
            else
            {
                m_CursorBlock.y--;
            }
            FocusBlockCursor(SelectedBlock);
            Res.Play(Res.SE.MouseOver);
        }

        //対象とするポイントを下側に移動する
        void OnSelectDownGrid()
        {
            if (m_IsPerfectBlock)
            {
                return;
            }
            // Moving down from the bottom row wraps back to row 0.
            if (m_CursorBlock.y + 1 >= m_StageData.stageHeight)
            {
                m_CursorBlock.y = 0;
            }
            else
            {
                m_CursorBlock.y++;
            }
            FocusBlockCursor(SelectedBlock);
            Res.Play(Res.SE.MouseOver);
        }

        #endregion

        #region 問題読み込み＆レベル生成
        //レベルデータの読み込み
        StageData LoadStageData(int stageID)
        {
            // Loads the StageData asset for the id and returns an instantiated copy, so changes
            // made during play do not reach the loaded asset.
            StageData loadData = Resources.Load<StageData>(Res.GetStageAssetPath(stageID));
            return Instantiate<StageData>(loadData);
        }

        void GenerateStage(StageData stageData)
        {
            // These bounds drive every scan and edge test that follows.
            m_MaxCol = stageData.stageWidth;
            m_MaxRow = stageData.stageHeight;

            // Centers the grid horizontally: column 0 lands at -0.32 * cols + 0.32. With 8 columns
            // that puts column 0 at -2.24 and column 7 at 2.24. The base block keeps its authored
            // y.
            m_baseBlock.transform.localPosition = new Vector2(-m_BlockOffsetX / 2 * m_MaxCol + 0.32f, m_baseBlock.transform.localPosition.y);

            // The frame is 0.64 wide per column plus a 0.3 margin (5.42 for 8 columns) and 9.25
            // high whatever the row count. The two decorations are then set just outside its left
            // and right edges, overlapping them by 0.1.
            spriteFrame.size = new Vector2(m_MaxCol * 0.64f + 0.3f, 9.25f);
            m_DecolationLeft.transform.SetLocalX(-spriteFrame.size.x / 2 - m_DecolationLeft.size.x / 2 + 0.1f);
            m_DecolationRight.transform.SetLocalX(spriteFrame.size.x / 2 + m_DecolationRight.size.x / 2 - 0.1f);

            // Replaces the default 10x10 array with one of exactly the stage size; cells start
            // null, and null always means an empty cell.
            m_BlockArray = new Block[stageData.stageWidth, stageData.stageHeight];
            // Goals are not placed in m_BlockArray; CreateGoals keeps them only in
            // m_GoalBlockList.
            CreateBlocks(stageData.blockDataList);
            CreateGoals(stageData.goalDataList);
        }

        void CreateBlocks(List<BlockData> blockDataList)
        {
            //ランダム指定のCountup
            List<Block.ColorType> colorTypeList = new List<Block.ColorType>();

            // First pass: collects each explicit color once, skipping RandoomColor and the zero
            // value, so random blocks only take colors that already appear in the stage.
            for (int i = 0; i < blockDataList.Count; i++)
            {
                if (blockDataList[i] != null && blockDataList[i].colorType != Block.ColorType.RandoomColor && blockDataList[i].colorType != 0 && !colorTypeList.Contains(blockDataList[i].colorType))
                {
                    colorTypeList.Add(blockDataList[i].colorType);
                }
            }
            foreach (BlockData block in blockDataList)
            {
                // Records the special kinds present, for the IsSet properties.
                CheckTutorialBlock(block);
                if (block.kind == Block.Kind.Normal)
                {
                    // m_NormalBlockCount counts Normal blocks still on the board;
                    // DeleteChainBlocks subtracts erased groups from it.
                    m_NormalBlockCount++;
                }
                // Every kind except Pretty and Piston becomes a clone of m_baseBlock and takes its
                // kind and color from SetBlockData.
                if (block.kind != Block.Kind.Pretty && block.kind != Block.Kind.Piston)
                {
                    Block generateBlock = Instantiate<Block>(m_baseBlock, m_BlockParent);
                    // A random block gets a new BlockData with one color drawn uniformly from
                    // colorTypeList; Random.Range with int bounds excludes the upper bound. The
                    // stage data entry itself stays RandoomColor.
                    if (block.colorType == Block.ColorType.RandoomColor)
                    {
                        BlockData randomColorBlock = new BlockData();
                        randomColorBlock.kind = block.kind;
                        randomColorBlock.colorType = colorTypeList[UnityEngine.Random.Range(0, colorTypeList.Count)];
                        randomColorBlock.x = block.x;
                        randomColorBlock.y = block.y;
                        randomColorBlock.HP = block.HP;
                        generateBlock.SetBlockData(randomColorBlock);
                    }
                    else
                    {
                        generateBlock.SetBlockData(block);
                    }
                    // Same cell-to-position formula as GetFocusPosition.
                    generateBlock.transform.localPosition = new Vector2(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * block.x, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * block.y);
                    generateBlock.gameObject.SetActive(true);
                    generateBlock.SetCoordinate(block.x, block.y);
                    // The name joins kind, color, column and row, which makes blocks easy to tell
                    // apart in the hierarchy.
                    generateBlock.gameObject.name = "Block_" + generateBlock.BlockKind + generateBlock.colorType + generateBlock.Col + "_" + generateBlock.Row;
                    m_BlockArray[block.x, block.y] = generateBlock;
                    // Spike blocks are kept for DangerChack. Each one draws above the previous:
                    // the first gets sorting order 6, the second 7.
                    if (block.kind == Block.Kind.Danger || block.kind == Block.Kind.DangerUnMove)
                    {
                        m_DangerBlockList.Add(generateBlock);
                        generateBlock.SetOrderInLayer(m_DangerBlockList.Count + 5);
                    }
                }
                else if (block.kind == Block.Kind.Piston)
                {
                    PistonBlock generateBlock = Instantiate<PistonBlock>(m_BasePistonBlock, m_BlockParent);
                    generateBlock.SetBlockData(block);
                    generateBlock.transform.localPosition = new Vector2(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * block.x, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * block.y);
                    generateBlock.gameObject.SetActive(true);
                    generateBlock.SetCoordinate(block.x, block.y);
                    generateBlock.gameObject.name = "Block_" + generateBlock.BlockKind + generateBlock.colorType + generateBlock.Col + "_" + generateBlock.Row;
                    m_BlockArray[block.x, block.y] = generateBlock;
                    // A piston that starts extended also fills its arm cell (PistonCol, PistonRow)
                    // with an inactive copy of itself. That cell then counts as occupied, and as a
                    // Piston wall, in every scan.
                    if (generateBlock.IsOn)
                    {
                        PistonBlock pistonBlock = Instantiate<PistonBlock>(generateBlock, m_BlockParent);
                        pistonBlock.gameObject.SetActive(false);
                        m_BlockArray[generateBlock.PistonCol, generateBlock.PistonRow] = pistonBlock;
                        pistonBlock.SetCoordinate(generateBlock.PistonCol, generateBlock.PistonRow);
                    }
                    // Only the piston itself is listed, not its arm copies, so PistonChange
                    // handles each piston once.
                    m_PistonBlockList.Add(generateBlock);
                }
                else
                {
                    // A character: the data cell (x, y) is the visible upper-left quarter. The
                    // other three quarters are inactive clones at (x+1, y), (x, y+1) and (x+1,
                    // y+1), so the stage data has to keep those cells free and inside the grid.
                    PrettyBlock generateBlock = Instantiate<PrettyBlock>(m_BasePrettyBlock, m_BlockParent);
                    generateBlock.SetBlockData(block);
                    generateBlock.transform.localPosition = new Vector2(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * block.x, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * block.y);
                    generateBlock.SetCoordinate(block.x, block.y);
                    generateBlock.SetPlacement(PrettyBlock.Placement.UpLeft);
                    generateBlock.gameObject.name = "upleft";
                    generateBlock.gameObject.SetActive(true);
                    //UpRight
                    PrettyBlock upRightBlock = Instantiate<PrettyBlock>(generateBlock, m_BlockParent);
                    upRightBlock.gameObject.SetActive(false);
                    upRightBlock.SetCoordinate(block.x + 1, block.y);
                    upRightBlock.SetPlacement(PrettyBlock.Placement.UpRight);
                    upRightBlock.gameObject.name = "uprightBlock";
                    //DownLeft
                    PrettyBlock downLeftBlock = Instantiate<PrettyBlock>(generateBlock, m_BlockParent);
                    downLeftBlock.gameObject.SetActive(false);
                    downLeftBlock.SetCoordinate(block.x, block.y + 1);
                    downLeftBlock.SetPlacement(PrettyBlock.Placement.DownLeft);
                    downLeftBlock.gameObject.name = "downleftBlock";
                    //DownRight
                    PrettyBlock downRightBlock = Instantiate<PrettyBlock>(generateBlock, m_BlockParent);
                    downRightBlock.gameObject.SetActive(false);
                    downRightBlock.SetCoordinate(block.x + 1, block.y + 1);
                    downRightBlock.SetPlacement(PrettyBlock.Placement.DownRight);
                    downRightBlock.gameObject.name = "downrightBlock";
                    // Each quarter receives the same four references, so any quarter can reach the
                    // upper-left one that carries the visuals.
                    generateBlock.SetAllPlacementBlock(generateBlock, upRightBlock, downLeftBlock, downRightBlock);
                    upRightBlock.SetAllPlacementBlock(generateBlock, upRightBlock, downLeftBlock, downRightBlock);
                    downLeftBlock.SetAllPlacementBlock(generateBlock, upRightBlock, downLeftBlock, downRightBlock);
                    downRightBlock.SetAllPlacementBlock(generateBlock, upRightBlock, downLeftBlock, downRightBlock);
                    m_BlockArray[block.x, block.y] = generateBlock;
                    m_BlockArray[block.x + 1, block.y] = upRightBlock;
                    m_BlockArray[block.x, block.y + 1] = downLeftBlock;
                    m_BlockArray[block.x + 1, block.y + 1] = downRightBlock;
                    // Only the upper-left quarter is listed, so the list's count is the number of
                    // characters ClearCheck compares with m_GoalCount.
                    m_ClearBlockList.Add(generateBlock);
                }

            }
        }
        /// <summary>
        /// Sets the flag for a block's kind. Danger and DangerUnMove share the spike flag; kinds
        /// without a flag change nothing.
        /// </summary>
        void CheckTutorialBlock(BlockData block)
        {
            switch (block.kind)
            {
                case Block.Kind.UnBreak:
                    m_IsSetBlackBlock = true;
                    break;
                case Block.Kind.UnMove:
                    m_IsSetWallBlock = true;
                    break;
                case Block.Kind.Danger:
                case Block.Kind.DangerUnMove:
                    m_IsSetSpikeBlock = true;
                    break;
                case Block.Kind.Key:
                    m_IsSetKeyBlock = true;
                    break;
                case Block.Kind.Box:
                    m_IsSetBoxBlock = true;
                    break;
                case Block.Kind.Piston:
                    m_IsSetPistonBlock = true;
                    break;
                default:
                    break;
            }
        }

        void CreateGoals(List<BlockData> goalDataList)
        {
            foreach (BlockData goal in goalDataList)
            {
                Goal generateGoal = Instantiate<Goal>(m_BaseGoal, m_BlockParent);
                // A goal sits half a cell right of column x, between columns x and x+1, and one
                // row plus 0.41 below row y, under the cells it checks.
                generateGoal.transform.localPosition = new Vector2(m_baseBlock.transform.localPosition.x + 0.64f * goal.x + 0.32f, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (goal.y + 1) - 0.41f);
                generateGoal.SetGoalData(goal);
                generateGoal.gameObject.SetActive(true);
                m_GoalBlockList.Add(generateGoal);
            }
        }
        #endregion

        /// <summary>
        /// Start leaves m_Step at Start, so UpdateGame reads no input until the step is moved on,
        /// for example by ChangeStep or a DownMoveBlocks pass that ends in Playing.
        /// </summary>
        void Start()
        {
            m_Step = Step.Start;
            m_StageData = LoadStageData(GameValues.Instance.selectStageID);
            GenerateStage(m_StageData);
        }

        #region Blockのマス組み位置

        /// <summary>
        /// The block under the cursor, or null for an empty cell; m_CursorBlock must lie inside the
        /// grid or the index throws.
        /// </summary>
        Block SelectedBlock
        {
            get { return m_BlockArray[m_CursorBlock.x, m_CursorBlock.y]; }
        }

        /// <summary>
        /// Converts a grid cell to a local position: each column adds 0.64 to the base block's x
        /// and each row subtracts 0.64 from its y.
        /// </summary>
        Vector2 GetFocusPosition(int col, int row)
        {
            return new Vector2(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row);
        }

        #endregion

        #region 動作制御関数
        #region 動作制御(右)
        /// <summary>
        /// Blockを右に自由落下させます
        /// </summary>
        public void RightMoveBlocks()
        {
            if (!IsControllable)
            {
                return;
            }
            // Compacts every row to the right. moveGridPos is the next free slot in the row,
            // starting at the right edge. UnMove, DangerUnMove, Box and Piston cells act as walls,
            // as do the non-pivot quarters of a character, and the slot restarts just left of each
            // wall. A character moves as one unit when its DownRight quarter is reached.
            bool isBlockMove = false;

            for (int row = 0; row < m_MaxRow; row++)
            {
                // Each row starts with its rightmost column as the landing slot.
                int moveGridPos = m_MaxCol - 1;
                for (int col = m_MaxCol - 1; col >= 0; col--)
                {
                    // A block already standing in the free slot stays put, and the slot moves one
                    // column left.
                    if (col == moveGridPos && m_BlockArray[col, row] != null)
                    {
                        moveGridPos--;
                        continue;
                    }
                    else if (m_BlockArray[col, row] == null)
                    {
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind == Block.Kind.UnMove || m_BlockArray[col, row].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[col, row].BlockKind == Block.Kind.Box || m_BlockArray[col, row].BlockKind == Block.Kind.Piston)
                    {
                        // A wall: blocks to its left can only pack against it. For example, a wall
                        // at column 5 with the slot at 7 moves the slot to 4.
                        if (moveGridPos > col)
                        {
                            moveGridPos = col - 1;
                        }
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind != Block.Kind.Pretty)
                    {
                        // Moves the reference to the slot, updates the block's stored coordinate,
                        // and starts its move animation to the slot's position.
                        m_BlockArray[moveGridPos, row] = m_BlockArray[col, row];
                        m_BlockArray[col, row] = null;
                        m_BlockArray[moveGridPos, row].SetCoordinate(moveGridPos, row);
                        m_BlockArray[moveGridPos, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * moveGridPos, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                        moveGridPos--;
                        isBlockMove = true;
                    }
                    else
                    {
                        // Quarters other than DownRight act as walls. The right-to-left scan meets
                        // a character's DownRight quarter before its DownLeft, so that is where
                        // the whole character moves from.
                        if ((m_BlockArray[col, row] as PrettyBlock).BlockPlacement != PrettyBlock.Placement.DownRight)
                        {
                            moveGridPos = col - 1;
                            continue;
                        }
                        // Columns col+1 through moveGridPos of this row are already empty after
                        // compaction, so only the upper row (row - 1) needs checking. Example:
                        // pivot at column 3, slot at 6 and a block at (5, row - 1) give
                        // destination 4.
                        int destination = col;
                        for (int i = col + 1; i < m_MaxCol; i++)
                        {
                            if (m_BlockArray[i, row - 1] != null || i > moveGridPos)
                            {
                                break;
                            }
                            destination = i;
                        }
                        if (destination != col)
                        {
                            // All four quarters are read before any cell is cleared. When the
                            // character moves by one column the old and new squares overlap, and
                            // clearing first would lose a quarter.
                            Block beforeUpLeft = m_BlockArray[col - 1, row - 1];
                            Block beforeUpRight = m_BlockArray[col, row - 1];
                            Block beforeDownRight = m_BlockArray[col, row];
                            Block beforeDownLeft = m_BlockArray[col - 1, row];

                            m_BlockArray[col, row] = null;
                            m_BlockArray[col, row - 1] = null;
                            m_BlockArray[col - 1, row] = null;
                            m_BlockArray[col - 1, row - 1] = null;

                            m_BlockArray[destination, row] = beforeDownRight;
                            m_BlockArray[destination, row - 1] = beforeUpRight;
                            m_BlockArray[destination - 1, row] = beforeDownLeft;
                            m_BlockArray[destination - 1, row - 1] = beforeUpLeft;

                            m_BlockArray[destination, row].SetCoordinate(destination, row);
                            m_BlockArray[destination, row - 1].SetCoordinate(destination, row - 1);
                            m_BlockArray[destination - 1, row].SetCoordinate(destination - 1, row);
                            m_BlockArray[destination - 1, row - 1].SetCoordinate(destination - 1, row - 1);

                            m_BlockArray[destination, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * destination, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                            m_BlockArray[destination, row - 1].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * destination, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (row - 1)));
                            m_BlockArray[destination - 1, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (destination - 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                            m_BlockArray[destination - 1, row - 1].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (destination - 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (row - 1)));
                            isBlockMove = true;
                            // Moving a character changes the walls of two rows, so the scan
                            // restarts at row 0. The loop's col-- turns m_MaxCol into the
                            // rightmost column.
                            row = 0;
                            col = m_MaxCol;
                            moveGridPos = m_MaxCol - 1;
                        }
                    }

                }
            }
            // 右に全て詰める
            if (isBlockMove)
            {
                // Input stays locked while the slide animates. After 0.4 seconds DownMoveBlocks
                // drops blocks into the gaps, and its checks decide when Playing returns.
                m_Step = Step.Wait;
                StartCoroutine(DelayCoroutine(0.4f, () =>
                {
                    DownMoveBlocks();
                }));
            }
        }
        #endregion

        #region 動作制御(左)
        /// <summary>
        /// Blockを左に自由落下させます
        /// </summary>
        public void LeftMoveBlocks()
        {
            if (!IsControllable)
            {
                return;
            }
            // Mirror of RightMoveBlocks. Rows compact toward column 0 and moveGridPos counts
            // upward. A wall sets the slot to col + 1, and a character moves from its DownLeft
            // quarter, the first one the left-to-right scan meets in its lower row.
            bool isBlockMove = false;

            for (int row = 0; row < m_MaxRow; row++)
            {
                int moveGridPos = 0;
                for (int col = 0; col < m_MaxCol; col++)
                {
                    if (col == moveGridPos && m_BlockArray[col, row] != null)
                    {
                        moveGridPos++;
                        continue;
                    }
                    else if (m_BlockArray[col, row] == null)
                    {
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind == Block.Kind.UnMove || m_BlockArray[col, row].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[col, row].BlockKind == Block.Kind.Box || m_BlockArray[col, row].BlockKind == Block.Kind.Piston)
                    {
                        // A wall: the slot jumps just right of it, so a wall at column 2 with the
                        // slot at 0 gives slot 3.
                        if (moveGridPos < col)
                        {
                            moveGridPos = col + 1;
                        }
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind != Block.Kind.Pretty)
                    {
                        m_BlockArray[moveGridPos, row] = m_BlockArray[col, row];
                        m_BlockArray[col, row] = null;
                        m_BlockArray[moveGridPos, row].SetCoordinate(moveGridPos, row);
                        m_BlockArray[moveGridPos, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * moveGridPos, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                        moveGridPos++;
                        isBlockMove = true;
                    }
                    else
                    {
                        if ((m_BlockArray[col, row] as PrettyBlock).BlockPlacement != PrettyBlock.Placement.DownLeft)
                        {
                            moveGridPos = col + 1;
                            continue;
                        }
                        int destination = col;
                        // Walks left over cells compaction has already emptied (i >= moveGridPos),
                        // checking only the upper row for room, the same way as the right slide.
                        for (int i = col - 1; i >= 0; i--)
                        {
                            if (m_BlockArray[i, row - 1] != null || i < moveGridPos)
                            {
                                break;
                            }
                            destination = i;
                        }
                        if (destination != col)
                        {
                            // Here the character spans columns col and col + 1. All four quarters
                            // are saved before clearing, because the old and new squares may
                            // overlap.
                            Block beforeUpLeft = m_BlockArray[col, row - 1];
                            Block beforeUpRight = m_BlockArray[col + 1, row - 1];
                            Block beforeDownRight = m_BlockArray[col + 1, row];
                            Block beforeDownLeft = m_BlockArray[col, row];

                            m_BlockArray[col, row] = null;
                            m_BlockArray[col, row - 1] = null;
                            m_BlockArray[col + 1, row] = null;
                            m_BlockArray[col + 1, row - 1] = null;

                            m_BlockArray[destination, row] = beforeDownLeft;
                            m_BlockArray[destination, row - 1] = beforeUpLeft;
                            m_BlockArray[destination + 1, row] = beforeDownRight;
                            m_BlockArray[destination + 1, row - 1] = beforeUpRight;

                            m_BlockArray[destination, row].SetCoordinate(destination, row);
                            m_BlockArray[destination, row - 1].SetCoordinate(destination, row - 1);
                            m_BlockArray[destination + 1, row].SetCoordinate(destination + 1, row);
                            m_BlockArray[destination + 1, row - 1].SetCoordinate(destination + 1, row - 1);

                            m_BlockArray[destination, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * destination, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                            m_BlockArray[destination, row - 1].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * destination, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (row - 1)));
                            m_BlockArray[destination + 1, row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (destination + 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * row));
                            m_BlockArray[destination + 1, row - 1].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (destination + 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (row - 1)));
                            moveGridPos = destination + 2;
                            // Restarts the scan from row 0: col = -1 becomes 0 after the loop's
                            // col++, and the slot returns to column 0.
                            row = 0;
                            col = -1;

                            moveGridPos = 0;

                            isBlockMove = true;
                        }
                    }

                }
            }
            // 左に全て詰める
            if (isBlockMove)
            {
                // Same hand-off as the right slide: wait 0.4 seconds, then apply gravity.
                m_Step = Step.Wait;
                StartCoroutine(DelayCoroutine(0.4f, () =>
                {
                    DownMoveBlocks();
                }));
            }
        }
        #endregion

        #region 動作制御(下)
        /// <summary>
        /// Blockを下に自由落下させます
        /// </summary>
        public void DownMoveBlocks()
        {
            // Applies gravity column by column, left to right, scanning each column bottom-up with
            // moveGridPos as the lowest free row. UnMove, DangerUnMove and Piston cells stay in
            // place and act as floors; Box blocks, walls in the slides, fall here. Characters fall
            // as a unit from their DownRight quarter. The checks after the loops also run when
            // nothing fell.
            bool isBlockMove = false;
            for (int col = 0; col < m_MaxCol; col++)
            {
                int moveGridPos = m_MaxRow - 1;
                for (int row = m_MaxRow - 1; row >= 0; row--)
                {

                    // A block already resting at the slot stays, and the slot moves up one row.
                    if (row == moveGridPos && m_BlockArray[col, row] != null)
                    {
                        moveGridPos--;
                        continue;
                    }
                    else if (m_BlockArray[col, row] == null)
                    {
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind == Block.Kind.UnMove || m_BlockArray[col, row].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[col, row].BlockKind == Block.Kind.Piston)
                    {
                        // A fixed block: whatever is above can only land on it, so the slot
                        // becomes row - 1.
                        if (moveGridPos > row)
                        {
                            moveGridPos = row - 1;
                        }
                        continue;
                    }
                    else if (m_BlockArray[col, row].BlockKind != Block.Kind.Pretty)
                    {
                        // Falling blocks animate through DownMoveBlock rather than MoveBlock.
                        m_BlockArray[col, moveGridPos] = m_BlockArray[col, row];
                        m_BlockArray[col, row] = null;
                        m_BlockArray[col, moveGridPos].SetCoordinate(col, moveGridPos);
                        m_BlockArray[col, moveGridPos].DownMoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * moveGridPos));
                        moveGridPos--;
                        isBlockMove = true;
                    }
                    else
                    {
                        // Non-pivot quarters act as floors. A character is moved from its
                        // DownRight quarter, the first of its right column the bottom-up scan
                        // meets.
                        if ((m_BlockArray[col, row] as PrettyBlock).BlockPlacement != PrettyBlock.Placement.DownRight)
                        {
                            moveGridPos = row - 1;
                            continue;
                        }
                        int destination = row;
                        // Rows row+1 through moveGridPos of this column are already empty, so only
                        // the left column (col - 1), compacted earlier in this pass, is checked.
                        // Example: pivot at row 4, slot at 7 and a block at (col - 1, 6) give
                        // destination 5.
                        for (int i = row + 1; i < m_MaxRow; i++)
                        {
                            if (m_BlockArray[col - 1, i] != null || i > moveGridPos)
                            {
                                break;
                            }
                            destination = i;
                        }
                        if (destination != row)
                        {
                            Block beforeUpLeft = m_BlockArray[col - 1, row - 1];
                            Block beforeUpRight = m_BlockArray[col, row - 1];
                            Block beforeDownRight = m_BlockArray[col, row];
                            Block beforeDownLeft = m_BlockArray[col - 1, row];

                            m_BlockArray[col, row] = null;
                            m_BlockArray[col, row - 1] = null;
                            m_BlockArray[col - 1, row] = null;
                            m_BlockArray[col - 1, row - 1] = null;

                            m_BlockArray[col, destination] = beforeDownRight;
                            m_BlockArray[col, destination - 1] = beforeUpRight;
                            m_BlockArray[col - 1, destination] = beforeDownLeft;
                            m_BlockArray[col - 1, destination - 1] = beforeUpLeft;

                            m_BlockArray[col, destination].SetCoordinate(col, destination);
                            m_BlockArray[col, destination - 1].SetCoordinate(col, destination - 1);
                            m_BlockArray[col - 1, destination].SetCoordinate(col - 1, destination);
                            m_BlockArray[col - 1, destination - 1].SetCoordinate(col - 1, destination - 1);

                            m_BlockArray[col, destination].DownMoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * destination));
                            m_BlockArray[col, destination - 1].DownMoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (destination - 1)));
                            m_BlockArray[col - 1, destination].DownMoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (col - 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * destination));
                            m_BlockArray[col - 1, destination - 1].DownMoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * (col - 1), m_baseBlock.transform.localPosition.y - m_BlockOffsetY * (destination - 1)));
                            // Restarts the whole pass from column 0; the continue runs row--, so
                            // the scan begins again at the bottom row.
                            col = 0;
                            row = m_MaxRow;
                            moveGridPos = m_MaxRow - 1;
                            isBlockMove = true;
                            continue;
                        }
                    }
                }
            }
            // 下に全て詰める
            if (isBlockMove)
            {
                // Something fell: wait 0.4 seconds for the animations, then run the checks in
                // order. A spike touching a character ends the stage after 1.2 seconds and takes
                // priority over keys and goals.
                m_Step = Step.Wait;
                StartCoroutine(DelayCoroutine(0.4f, () =>
                {
                    if (DangerChack())
                    {
                        StartCoroutine(DelayCoroutine(1.2f, () =>
                        {
                            onGameOver();
                            m_Step = Step.GameOver;
                            UnfocusBlockCursor();
                        }));
                        return;
                    }
                    // A key reached a locked goal. Its unlock sequence takes 1.3 seconds and frees
                    // the key's cell, so gravity runs again after 1.5 seconds to fill that gap and
                    // repeat the checks.
                    if (UseKeyChack())
                    {
                        m_Step = Step.Wait;
                        StartCoroutine(DelayCoroutine(1.5f, () =>
                        {
                            m_Step = Step.Wait;
                            DownMoveBlocks();
                        }));
                        return;
                    }

                    //Goalチェック
                    if (GoalCheck())
                    {
                        m_Step = Step.Wait;
                        StartCoroutine(DelayCoroutine(1.5f, () =>
                        {
                            if (ClearCheck())
                            {
                                m_Step = Step.Clear;
                                onClearGame();
                                UnfocusBlockCursor();
                            }
                            else
                            {
                                m_Step = Step.Wait;
                                DownMoveBlocks();
                            }
                        }));
                        return;
                    }
                    // Nothing triggered: the board has settled and input is accepted again.
                    m_Step = Step.Playing;
                }));
            }
            else
            {
                // Nothing moved, so the same checks run at once without the 0.4-second wait. Each
                // path sets Wait itself, because the branch above that set it was skipped.
                if (DangerChack())
                {
                    m_Step = Step.Wait;
                    StartCoroutine(DelayCoroutine(1.2f, () =>
                    {
                        onGameOver();
                        m_Step = Step.GameOver;
                        UnfocusBlockCursor();
                    }));
                    return;
                }
                if (UseKeyChack())
                {
                    m_Step = Step.Wait;
                    StartCoroutine(DelayCoroutine(1.5f, () =>
                    {
                        m_Step = Step.Wait;
                        DownMoveBlocks();
                    }));
                    return;
                }

                //Goalチェック
                if (GoalCheck())
                {
                    m_Step = Step.Wait;
                    StartCoroutine(DelayCoroutine(1.5f, () =>
                    {
                        if (ClearCheck())
                        {
                            onClearGame();
                            m_Step = Step.Clear;
                            UnfocusBlockCursor();
                        }
                        else
                        {
                            m_Step = Step.Wait;
                            DownMoveBlocks();
                        }
                    }));
                    return;
                }
                m_Step = Step.Playing;
            }
        }
        #endregion

        /// <summary>
        /// Stores the kinds and colors of the two missions and zeroes their counters. It then
        /// reports x positions 0.2 inside the two decorations through onBtnPos. GenerateStage
        /// places the decorations in Start, so the reported values match the stage layout only
        /// after that has run.
        /// </summary>
        public void SetStageMasta(DBMStage? dbmstage)
        {
            m_Mission1Kind = (DBMStage.MissionKind)dbmstage?.mission1_kind;
            m_Mission1Color = (Block.ColorType)dbmstage?.mission1_color;
            m_Mission1Count = 0;
            m_Mission2Kind = (DBMStage.MissionKind)dbmstage?.mission2_kind;
            m_Mission2Color = (Block.ColorType)dbmstage?.mission2_color;
            m_Mission2Count = 0;
            onBtnPos(m_DecolationLeft.transform.position.x + 0.2f, m_DecolationRight.transform.position.x - 0.2f);
        }

        /// <summary>
        /// Lets outside code set the phase directly. Any step other than Playing or Wait stops
        /// UpdateGame from reading input.
        /// </summary>
        public void ChangeStep(Step step)
        {
            m_Step = step;
        }

        /// <summary>
        /// Runs action after the given number of seconds. WaitForSeconds uses scaled time, so
        /// Time.timeScale 0 holds these delays, and the coroutine stops if this GameObject is
        /// deactivated or destroyed.
        /// </summary>
        IEnumerator DelayCoroutine(float seconds, System.Action action)
        {
            yield return new WaitForSeconds(seconds);
            action?.Invoke();
        }

        /// <summary>
        /// Not a Unity message: input is read only when another script calls this, and only in the
        /// Playing or Wait steps.
        /// </summary>
        public void UpdateGame()
        {
            if (m_Step == Step.Playing || m_Step == Step.Wait)
            {
                InputChack();
            }
        }
        #endregion

        #region インプットチェック
        /// <summary>
        /// Handles at most one action per call, through an else-if chain in priority order: slides
        /// (A/D or shift triggers), then held directions, then single direction presses, then
        /// confirm (Return, Space or pad A). Slides play the Decide sound even during Wait,
        /// although the slide itself is then ignored.
        /// </summary>
        void InputChack()
        {
            // Mouse input hides the grid cursor on every call; the next direction input shows it
            // again through FocusBlockCursor.
            if (InputManager.Instance.IsIuputMouse)
            {
                UnfocusBlockCursor();
            }

            if (Input.GetKeyDown(KeyCode.A) || PadInput.GetTriggerNow(PadInput.TriggerShiftLeft))
            {
                Res.Play(Res.SE.Decide);
                OnSelectLeftSlide();
            }
            else if (Input.GetKeyDown(KeyCode.D) || PadInput.GetTriggerNow(PadInput.TriggerShiftRight))
            {
                Res.Play(Res.SE.Decide);
                OnSelectRightSlide();
            }
            else if (InputManager.Instance.CheckLongPress(LongPressStartTime, LongPressIntervalTime, InputManager.Direction.Left))
            {
                OnSelectLeftGrid();
            }
            else if (InputManager.Instance.CheckLongPress(LongPressStartTime, LongPressIntervalTime, InputManager.Direction.Right))
            {
                OnSelectRightGrid();
            }
            else if (InputManager.Instance.CheckLongPress(LongPressStartTime, LongPressIntervalTime, InputManager.Direction.Up))
            {
                OnSelectUpGrid();
            }
            else if (InputManager.Instance.CheckLongPress(LongPressStartTime, LongPressIntervalTime, InputManager.Direction.Down))
            {
                OnSelectDownGrid();
            }

            else if (Input.GetKeyDown(KeyCode.LeftArrow) || PadInput.GetTriggerNow(PadInput.TriggerLeft))
            {
                OnSelectLeftGrid();
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) || PadInput.GetTriggerNow(PadInput.TriggerRight))
            {
                OnSelectRightGrid();
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow) || PadInput.GetTriggerNow(PadInput.TriggerUp))
            {
                OnSelectUpGrid();
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow) || PadInput.GetTriggerNow(PadInput.TriggerDown))
            {
                OnSelectDownGrid();
            }
            else if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || PadInput.GetTriggerNow(PadInput.TriggerButtonA))
            {
                OnSelectBlock();
            }

        }
        #endregion

        #region ImageCursor制御
        //選択枠の描画
        void FocusBlockCursor(Block block)
        {
            // Shows the cursor and tweens it to the cursor cell over LongPressIntervalTime, 0.1
            // seconds. A Normal block under the cursor highlights its group; any other cell clears
            // the highlight.
            imgBlockCursor.gameObject.SetActive(true);
            Vector2 pos = GetFocusPosition(m_CursorBlock.x, m_CursorBlock.y);
            imgBlockCursor.transform.DOLocalMove(pos, LongPressIntervalTime);
            if (block != null && block.gameObject != null && block.BlockKind == Block.Kind.Normal)
            {
                BlinkConnectBlock(block);
            }
            else
            {
                UnBlinkBlock();
            }
        }

        //選択枠の描画を解除
        void UnfocusBlockCursor()
        {
            // Only hides the cursor; any blinking group keeps blinking.
            imgBlockCursor.gameObject.SetActive(false);
        }

        #endregion

        #region SlideBlock動作

        #region ブロック選択時動作
        /// <summary>
        /// Blockが選択された際の処理
        /// </summary>
        /// <param name="selectBlock">選択されたBlock</param>
        public void SelectBlock(Block selectBlock)
        {
            // Only Normal blocks react; every other kind falls through with no effect.
            // CountChainBlock also fills m_DeleteBlockList and m_DamageBoxBlockList. Its result is
            // the group size for groups of two or more and 0 for a lone block, so a pair is
            // already erased.
            if (!IsControllable)
            {
                return;
            }
            switch (selectBlock.BlockKind)
            {
                case Block.Kind.None:
                    break;
                case Block.Kind.Normal:
                    if (CountChainBlock(selectBlock) > 1)
                    {
                        DeleteChainBlocks(selectBlock);
                        break;
                    }
                    else
                    {
                        // A lone block is not erased; ResetExplord clears the IsExplored flags and
                        // the delete list the count left behind.
                        ResetExplord();
                        break;
                    }
                case Block.Kind.Pretty:
                    break;
                case Block.Kind.UnBreak:
                    break;
                case Block.Kind.UnMove:
                    break;
                case Block.Kind.Key:
                    break;
                case Block.Kind.Danger:
                    break;
                case Block.Kind.Goal:
                    break;
                case Block.Kind.DangerUnMove:
                    break;
                case Block.Kind.Box:
                    break;
                case Block.Kind.Piston:
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region 連結Block光る動作
        /// <summary>
        /// Highlights the same-color group containing selectBlock. A block already in the
        /// highlighted list keeps the current highlight, so moving within one group does no new
        /// search. A group of one is collected but not set blinking. ResetExplord then frees the
        /// IsExplored flags for the next search.
        /// </summary>
        public void BlinkConnectBlock(Block selectBlock)
        {
            if (!IsControllable)
            {
                return;
            }
            if (m_BlinkBlockList.Contains(selectBlock))
            {
                return;
            }
            UnBlinkBlock();
            CheckChainGroup(selectBlock);
            if (m_BlinkBlockList.Count > 1)
            {
                for (int i = 0; i < m_BlinkBlockList.Count; i++)
                {
                    m_BlinkBlockList[i].IsBlink = true;
                }
            }
            ResetExplord();
        }

        /// <summary>
        /// Turns blinking off on each listed block that still exists and empties the list;
        /// destroyed blocks compare equal to null in Unity and are skipped.
        /// </summary>
        public void UnBlinkBlock()
        {
            for (int i = 0; i < m_BlinkBlockList.Count; i++)
            {
                if (m_BlinkBlockList[i] != null)
                {
                    m_BlinkBlockList[i].IsBlink = false;
                }
            }
            m_BlinkBlockList.Clear();
        }
        #endregion

        #region Blockの消去連結動作

        /// <summary>
        /// Grid indexed [column, row], row 0 at the top, with null for empty cells. A character
        /// fills four cells, and an extended piston can also fill an arm cell. GenerateStage
        /// replaces this array with one of the stage size.
        /// </summary>
        private Block[,] m_BlockArray = new Block[10, 10];

        /// <summary>
        /// The group about to be erased: filled by CountChainBlock and emptied by DeleteChainBlocks
        /// or ResetExplord.
        /// </summary>
        List<Block> m_DeleteBlockList = new List<Block>();
        /// <summary>
        /// Upper-left quarter of each character; its count is the number of characters that must
        /// reach a goal.
        /// </summary>
        List<PrettyBlock> m_ClearBlockList = new List<PrettyBlock>();
        /// <summary>
        /// Danger and DangerUnMove blocks that DangerChack tests against characters.
        /// </summary>
        List<Block> m_DangerBlockList = new List<Block>();
        /// <summary>
        /// Boxes next to the erased group, collected by CountChainBlock; a box touching several
        /// erased blocks is listed once for each of them.
        /// </summary>
        List<Block> m_DamageBoxBlockList = new List<Block>();
        /// <summary>
        /// Pistons built from stage data, without their arm copies.
        /// </summary>
        List<PistonBlock> m_PistonBlockList = new List<PistonBlock>();
        List<Goal> m_GoalBlockList = new List<Goal>();
        /// <summary>
        /// Cell pitch in local units; GenerateStage and CreateGoals also use the literal 0.64 and
        /// its half, 0.32.
        /// </summary>
        float m_BlockOffsetX = 0.64f;
        float m_BlockOffsetY = 0.64f;
        /// <summary>
        /// The group currently highlighted under the cursor.
        /// </summary>
        List<Block> m_BlinkBlockList = new List<Block>();
        /// <summary>
        /// Point that erased blocks fly toward when an erase counts for a mission.
        /// </summary>
        private readonly Vector3 MissionCountPos = new Vector3(-3.5f, 3.75f, -10f);

        /// <summary>
        /// Depth-first flood fill over the four edge neighbors of equal colorType. Every block
        /// reached, the start included, goes into m_BlinkBlockList. IsExplored marks visited blocks
        /// and must be cleared with ResetExplord afterwards, or the next search stops at once.
        /// </summary>
        void CheckChainGroup(Block centerBlock)
        {
            if (centerBlock.IsExplored)
            {
                return;
            }
            centerBlock.IsExplored = true;
            m_BlinkBlockList.Add(centerBlock);
            Block neighborBlock = null;

            // Each neighbor test checks the grid edge first, so the index stays inside
            // m_BlockArray.
            if (centerBlock.Col > 0)
            {
                neighborBlock = m_BlockArray[centerBlock.Col - 1, centerBlock.Row];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType && !m_BlinkBlockList.Contains(neighborBlock))
                {
                    CheckChainGroup(neighborBlock);
                }
            }

            if (centerBlock.Col < m_MaxCol - 1)
            {
                neighborBlock = m_BlockArray[centerBlock.Col + 1, centerBlock.Row];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType && !m_BlinkBlockList.Contains(neighborBlock))
                {
                    CheckChainGroup(neighborBlock);
                }
            }

            if (centerBlock.Row > 0)
            {
                neighborBlock = m_BlockArray[centerBlock.Col, centerBlock.Row - 1];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType && !m_BlinkBlockList.Contains(neighborBlock))
                {
                    CheckChainGroup(neighborBlock);
                }
            }

            if (centerBlock.Row < m_MaxRow - 1)
            {
                neighborBlock = m_BlockArray[centerBlock.Col, centerBlock.Row + 1];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType && !m_BlinkBlockList.Contains(neighborBlock))
                {
                    CheckChainGroup(neighborBlock);
                }
            }
        }

        /// <summary>
        /// Counts the same-color group around centerBlock and fills m_DeleteBlockList. A neighbor
        /// is counted when it first enters the list, and the start block enters when a neighbor
        /// looks back at it. So A-B returns 2 and A-B-C returns 3, while a lone block returns 0 and
        /// is never listed. It shares IsExplored with CheckChainGroup, so the flags must be clear
        /// before a new count.
        /// </summary>
        public int CountChainBlock(Block centerBlock)
        {
            int count = 0;
            if (centerBlock.IsExplored)
            {
                return 0;
            }
            centerBlock.IsExplored = true;
            List<Block> neighborBoxList = new List<Block>();
            Block neighborBlock = null;

            if (centerBlock.Col > 0)
            {
                neighborBlock = m_BlockArray[centerBlock.Col - 1, centerBlock.Row];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType)
                {
                    if (!m_DeleteBlockList.Contains(neighborBlock))
                    {
                        count++;
                        m_DeleteBlockList.Add(neighborBlock);
                        count += CountChainBlock(neighborBlock);
                    }
                }
                else if (neighborBlock != null && neighborBlock.BlockKind == Block.Kind.Box)
                {
                    neighborBoxList.Add(neighborBlock);
                }
            }

            if (centerBlock.Col < m_MaxCol - 1)
            {
                neighborBlock = m_BlockArray[centerBlock.Col + 1, centerBlock.Row];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType)
                {
                    if (!m_DeleteBlockList.Contains(neighborBlock))
                    {
                        count++;
                        m_DeleteBlockList.Add(neighborBlock);
                        count += CountChainBlock(neighborBlock);
                    }
                }
                else if (neighborBlock != null && neighborBlock.BlockKind == Block.Kind.Box)
                {
                    neighborBoxList.Add(neighborBlock);
                }
            }

            if (centerBlock.Row > 0)
            {
                neighborBlock = m_BlockArray[centerBlock.Col, centerBlock.Row - 1];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType)
                {
                    if (!m_DeleteBlockList.Contains(neighborBlock))
                    {
                        count++;
                        m_DeleteBlockList.Add(neighborBlock);
                        count += CountChainBlock(neighborBlock);
                    }
                }
                else if (neighborBlock != null && neighborBlock.BlockKind == Block.Kind.Box)
                {
                    neighborBoxList.Add(neighborBlock);
                }
            }

            if (centerBlock.Row < m_MaxRow - 1)
            {
                neighborBlock = m_BlockArray[centerBlock.Col, centerBlock.Row + 1];

                if (neighborBlock != null && centerBlock.colorType == neighborBlock.colorType)
                {
                    if (!m_DeleteBlockList.Contains(neighborBlock))
                    {
                        count++;
                        m_DeleteBlockList.Add(neighborBlock);
                        count += CountChainBlock(neighborBlock);
                    }
                }
                else if (neighborBlock != null && neighborBlock.BlockKind == Block.Kind.Box)
                {
                    neighborBoxList.Add(neighborBlock);
                }
            }

            // Candidate boxes count only if this block belongs to the erased group; a lone block
            // never enters the list, so its boxes are dropped.
            if (m_DeleteBlockList.Contains(centerBlock))
            {
                for (int i = 0; i < neighborBoxList.Count; i++)
                {
                    m_DamageBoxBlockList.Add(neighborBoxList[i]);
                }
            }
            return count;
        }

        /// <summary>
        /// Erases the counted group. It updates missions and score, empties the cells and plays
        /// effects, notes when no Normal blocks remain, and damages the listed boxes. It then
        /// updates pistons and applies gravity, relying on the lists CountChainBlock filled.
        /// </summary>
        public void DeleteChainBlocks(Block selectBlock)
        {
            // Adds the selected block in case the count did not list it.
            if (!m_DeleteBlockList.Contains(selectBlock))
            {
                m_DeleteBlockList.Add(selectBlock);
            }
            // One mission result covers the whole group: every block either flies to
            // MissionCountPos or plays the plain erase effect.
            bool isMission = CountColorbreakMission(m_DeleteBlockList);
            // Score is reported as the group size, for example 4 for a group of four blocks.
            onAddScore(m_DeleteBlockList.Count);
            for (int i = 0; i < m_DeleteBlockList.Count; i++)
            {
                {
                    // The cell is emptied at once so gravity can refill it; the block object is
                    // left to its effect method.
                    m_BlockArray[m_DeleteBlockList[i].Col, m_DeleteBlockList[i].Row] = null;
                    if (isMission)
                    {
                        m_DeleteBlockList[i].DeleteCountMission(MissionCountPos);
                    }
                    else
                    {
                        m_DeleteBlockList[i].DeleteBlockEffect();
                    }
                }
            }
            // The group size is subtracted, and onPerfectBlock fires only the first time the count
            // reaches zero or below.
            m_NormalBlockCount -= m_DeleteBlockList.Count;
            if (m_NormalBlockCount <= 0 && !m_IsPerfectBlock)
            {
                m_IsPerfectBlock = true;
                onPerfectBlock();
            }
            Res.Play(Res.SE.BlockErase);
            bool isBoxDamage = false;
            for (int i = 0; i < m_DamageBoxBlockList.Count; i++)
            {
                if (m_DamageBoxBlockList[i] != null)
                {
                    // When DamageBlock returns true the box leaves the grid and is destroyed; the
                    // box sound plays once however many boxes were hit.
                    if (m_DamageBoxBlockList[i].DamageBlock())
                    {
                        m_BlockArray[m_DamageBoxBlockList[i].Col, m_DamageBoxBlockList[i].Row] = null;
                        Destroy(m_DamageBoxBlockList[i].gameObject);
                    }
                    isBoxDamage = true;
                }
            }
            if (isBoxDamage)
            {
                Res.Play(Res.SE.BoxDamage);
            }
            // Both lists are emptied so the next count starts from nothing.
            m_DamageBoxBlockList.Clear();
            m_DeleteBlockList.Clear();
            // Pistons update before gravity, so DownMoveBlocks sees their new arms and pushed
            // blocks; ResetExplord runs last, clearing the flags the count set.
            PistonChange();
            DownMoveBlocks();
            ResetExplord();
            onAddEfforts();
        }

        /// <summary>
        /// Empties the delete list and clears IsExplored on every block in the grid, hidden
        /// quarters and arm copies included.
        /// </summary>
        private void ResetExplord()
        {
            m_DeleteBlockList.Clear();
            foreach (Block block in m_BlockArray)
            {
                if (block == null) continue;
                block.IsExplored = false;
            }
        }

        /// <summary>
        /// パズルのピストンを変化させる
        /// </summary>
        private void PistonChange()
        {
            // Runs after each erase for every listed piston. With IsPiston set, the piston is
            // reset through ChangePiston(true), after first destroying whatever is beside it on
            // its PistonDic side if IsOn is also set. Without IsPiston, it tries to push the line
            // of blocks beside it one cell outward.
            foreach (var piston in m_PistonBlockList)
            {
                if (piston.IsPiston)
                {
                    //【出ているならブロックを消す】
                    if (piston.IsOn)
                    {
                        switch (piston.PistonDic)
                        {
                            case PistonBlock.PistonDirection.Top:
                                // Destroys and clears the neighboring cell on the piston's side; a
                                // missing object still leaves the cell null.
                                if (m_BlockArray[piston.Col, piston.Row - 1] != null)
                                {
                                    Destroy(m_BlockArray[piston.Col, piston.Row - 1].gameObject);
                                }
                                m_BlockArray[piston.Col, piston.Row - 1] = null;
                                break;
                            case PistonBlock.PistonDirection.Right:
                                if (m_BlockArray[piston.Col + 1, piston.Row] != null)
                                {
                                    Destroy(m_BlockArray[piston.Col + 1, piston.Row].gameObject);
                                }
                                m_BlockArray[piston.Col + 1, piston.Row] = null;
                                break;
                            case PistonBlock.PistonDirection.Bottom:
                                if (m_BlockArray[piston.Col, piston.Row + 1] != null)
                                {
                                    Destroy(m_BlockArray[piston.Col, piston.Row + 1].gameObject);
                                }
                                m_BlockArray[piston.Col, piston.Row + 1] = null;
                                break;
                            case PistonBlock.PistonDirection.Left:
                                if (m_BlockArray[piston.Col - 1, piston.Row] != null)
                                {
                                    Destroy(m_BlockArray[piston.Col - 1, piston.Row].gameObject);
                                }
                                m_BlockArray[piston.Col - 1, piston.Row] = null;
                                break;
                            default:
                                break;
                        }
                    }
                    //【中に入れる】
                    piston.ChangePiston(true);
                    continue;
                }
                // checkPosX is the index of the adjacent cell along the push axis: a row for Top
                // and Bottom, a column for Left and Right.
                int checkPosX = 0;
                switch (piston.PistonDic)
                {
                    case PistonBlock.PistonDirection.Top:
                        checkPosX = piston.Row - 1;
                        // Walks upward. An occupied cell is passed over unless it is UnMove,
                        // DangerUnMove or Piston, or lies on the grid edge; then the line cannot
                        // be pushed and ChangePiston(false) is called. The first empty cell ends
                        // the walk.
                        for (int i = piston.Row - 1; i >= 0; i--)
                        {
                            if (m_BlockArray[piston.Col, i] != null)
                            {
                                if (m_BlockArray[piston.Col, i].BlockKind == Block.Kind.UnMove || m_BlockArray[piston.Col, i].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[piston.Col, i].BlockKind == Block.Kind.Piston)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                else if (i == 0)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                continue;
                            }
                            // The adjacent cell is empty: an inactive copy of the piston fills it
                            // as the arm, and nothing is pushed.
                            if (checkPosX == i)
                            {
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(piston.Col, checkPosX);
                                m_BlockArray[piston.Col, checkPosX] = changePiston;
                                piston.ChangePiston(true);
                            }
                            else
                            {
                                // Shifts each block between the gap and the piston one cell up,
                                // then puts the arm copy in the adjacent cell. Example: piston at
                                // row 5, blocks at rows 4 and 3, gap at row 2. Rows 3 and 4 move
                                // to 2 and 3, and the arm takes row 4.
                                for (int j = i; j < piston.Row - 1; j++)
                                {
                                    m_BlockArray[piston.Col, j] = m_BlockArray[piston.Col, j + 1];
                                    m_BlockArray[piston.Col, j].SetCoordinate(piston.Col, j);
                                    m_BlockArray[piston.Col, j].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * piston.Col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * j));
                                }
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                m_BlockArray[piston.Col, checkPosX] = changePiston;
                                m_BlockArray[piston.Col, checkPosX].SetCoordinate(piston.Col, checkPosX);
                                piston.ChangePiston(true);
                            }
                            break;
                        }
                        break;
                    case PistonBlock.PistonDirection.Right:
                        checkPosX = piston.Col + 1;
                        // The same walk to the right; an occupied last column blocks the push.
                        for (int i = piston.Col + 1; i < m_MaxCol; i++)
                        {
                            if (m_BlockArray[i, piston.Row] != null)
                            {
                                if (m_BlockArray[i, piston.Row].BlockKind == Block.Kind.UnMove || m_BlockArray[i, piston.Row].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[i, piston.Row].BlockKind == Block.Kind.Piston)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                else if (i == m_MaxCol - 1)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                continue;
                            }
                            if (checkPosX == i)
                            {
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(checkPosX, piston.Row);
                                m_BlockArray[checkPosX, piston.Row] = changePiston;
                                piston.ChangePiston(true);
                            }
                            else
                            {
                                // Copies from the gap back toward the piston, so each block moves
                                // before its cell is overwritten.
                                for (int j = i; j > piston.Col + 1; j--)
                                {
                                    m_BlockArray[j, piston.Row] = m_BlockArray[j - 1, piston.Row];
                                    m_BlockArray[j, piston.Row].SetCoordinate(j, piston.Row);
                                    m_BlockArray[j, piston.Row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * j, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * piston.Row));
                                }
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                m_BlockArray[checkPosX, piston.Row] = changePiston;
                                m_BlockArray[checkPosX, piston.Row].SetCoordinate(checkPosX, piston.Row);
                                piston.ChangePiston(true);
                            }
                            break;
                        }
                        break;
                    case PistonBlock.PistonDirection.Bottom:
                        checkPosX = piston.Row + 1;
                        // The same walk downward; an occupied bottom row blocks the push.
                        for (int i = piston.Row + 1; i < m_MaxRow; i++)
                        {
                            if (m_BlockArray[piston.Col, i] != null)
                            {
                                if (m_BlockArray[piston.Col, i].BlockKind == Block.Kind.UnMove || m_BlockArray[piston.Col, i].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[piston.Col, i].BlockKind == Block.Kind.Piston)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                else if (i == m_MaxRow - 1)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                continue;
                            }
                            if (checkPosX == i)
                            {
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(piston.Col, checkPosX);
                                m_BlockArray[piston.Col, checkPosX] = changePiston;
                                piston.ChangePiston(true);
                            }
                            else
                            {
                                for (int j = i; j > piston.Row + 1; j--)
                                {
                                    m_BlockArray[piston.Col, j] = m_BlockArray[piston.Col, j - 1];
                                    m_BlockArray[piston.Col, j].SetCoordinate(piston.Col, j);
                                    m_BlockArray[piston.Col, j].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * piston.Col, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * j));

                                }
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(piston.Col, checkPosX);
                                m_BlockArray[piston.Col, checkPosX] = changePiston;
                                piston.ChangePiston(true);
                            }
                            break;
                        }
                        break;
                    case PistonBlock.PistonDirection.Left:
                        checkPosX = piston.Col - 1;

                        // The same walk to the left; an occupied column 0 blocks the push.
                        for (int i = piston.Col - 1; i >= 0; i--)
                        {
                            if (m_BlockArray[i, piston.Row] != null)
                            {
                                if (m_BlockArray[i, piston.Row].BlockKind == Block.Kind.UnMove || m_BlockArray[i, piston.Row].BlockKind == Block.Kind.DangerUnMove || m_BlockArray[i, piston.Row].BlockKind == Block.Kind.Piston)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                else if (i == 0)
                                {
                                    piston.ChangePiston(false);
                                    break;
                                }
                                continue;
                            }
                            if (checkPosX == i)
                            {
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(checkPosX, piston.Row);
                                m_BlockArray[checkPosX, piston.Row] = changePiston;
                                piston.ChangePiston(true);
                            }
                            else
                            {
                                for (int j = i; j < piston.Col - 1; j++)
                                {
                                    m_BlockArray[j, piston.Row] = m_BlockArray[j + 1, piston.Row];
                                    m_BlockArray[j, piston.Row].SetCoordinate(j, piston.Row);
                                    m_BlockArray[j, piston.Row].MoveBlock(new Vector3(m_baseBlock.transform.localPosition.x + m_BlockOffsetX * j, m_baseBlock.transform.localPosition.y - m_BlockOffsetY * piston.Row));
                                }
                                PistonBlock changePiston = Instantiate<PistonBlock>(piston, m_BlockParent);
                                changePiston.gameObject.SetActive(false);
                                changePiston.SetCoordinate(checkPosX, piston.Row);
                                m_BlockArray[checkPosX, piston.Row] = changePiston;
                                piston.ChangePiston(true);
                            }
                            break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region クリアミッション
        /// <summary>
        /// Counts an erased group toward each targetBlock mission whose color is zero or equals the
        /// first block's color. Every block in a group shares one colorType, so the first stands
        /// for all, and one group can count for both missions. Counters go out through
        /// onChangeCountMission; true selects the mission effect.
        /// </summary>
        bool CountColorbreakMission(List<Block> targetList)
        {
            if (targetList.Count == 0)
            {
                return false;
            }
            if (targetList[0] == null)
            {
                return false;
            }
            bool isMission = false;
            if (m_Mission1Kind == DBMStage.MissionKind.targetBlock)
            {
                if (m_Mission1Color == 0 || targetList[0].colorType == m_Mission1Color)
                {
                    m_Mission1Count += targetList.Count;
                    isMission = true;
                }
            }
            if (m_Mission2Kind == DBMStage.MissionKind.targetBlock)
            {
                if (m_Mission2Color == 0 || targetList[0].colorType == m_Mission2Color)
                {
                    m_Mission2Count += targetList.Count;
                    isMission = true;
                }
            }
            if (isMission)
            {
                onChangeCountMission(DBMStage.MissionKind.targetBlock, m_Mission1Count, m_Mission2Count);
            }
            return isMission;
        }
        #endregion

        #region Damage判定処理
        /// <summary>
        /// True when any Danger or DangerUnMove block has a Pretty cell as an edge neighbor. The
        /// first contact found gets the sound and damage effect and ends the search; DownMoveBlocks
        /// then ends the stage.
        /// </summary>
        private bool DangerChack()
        {
            if (m_DangerBlockList.Count == 0)
            {
                return false;
            }
            for (int i = 0; i < m_DangerBlockList.Count; i++)
            {
                int x = m_DangerBlockList[i].Col;
                int y = m_DangerBlockList[i].Row;
                if (x > 0 && m_BlockArray[x - 1, y] != null && m_BlockArray[x - 1, y].BlockKind == Block.Kind.Pretty)
                {
                    OnDamageEffect(m_BlockArray[x - 1, y] as PrettyBlock);
                    return true;
                }
                if (x < m_MaxCol - 1 && m_BlockArray[x + 1, y] != null && m_BlockArray[x + 1, y].BlockKind == Block.Kind.Pretty)
                {
                    OnDamageEffect(m_BlockArray[x + 1, y] as PrettyBlock);
                    return true;
                }
                if (y > 0 && m_BlockArray[x, y - 1] != null && m_BlockArray[x, y - 1].BlockKind == Block.Kind.Pretty)
                {
                    OnDamageEffect(m_BlockArray[x, y - 1] as PrettyBlock);
                    return true;
                }
                if (y < m_MaxRow - 1 && m_BlockArray[x, y + 1] != null && m_BlockArray[x, y + 1].BlockKind == Block.Kind.Pretty)
                {
                    OnDamageEffect(m_BlockArray[x, y + 1] as PrettyBlock);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The hit shows on the character's upper-left quarter, the visible one, whichever quarter
        /// touched the spike.
        /// </summary>
        private void OnDamageEffect(PrettyBlock block)
        {
            Res.Play(Res.SE.SpikeDamage);
            block.UpLeftBlock.DamageEffect();
        }

        /// <summary>
        /// Tests goals in list order and handles at most one per call. The first goal whose two
        /// cells pass CheckGoal is counted and starts its exit effect. Cells are cast with as, so a
        /// non-character cell reaches CheckGoal as null. Later goals are tested when DownMoveBlocks
        /// runs again.
        /// </summary>
        private bool GoalCheck()
        {
            bool isGoal = false;
            for (int i = 0; i < m_GoalBlockList.Count; i++)
            {
                PrettyBlock charaBlock1 = m_BlockArray[m_GoalBlockList[i].GoalPos1X, m_GoalBlockList[i].GoalPos1Y] as PrettyBlock;
                PrettyBlock charaBlock2 = m_BlockArray[m_GoalBlockList[i].GoalPos2X, m_GoalBlockList[i].GoalPos2Y] as PrettyBlock;
                if (m_GoalBlockList[i].CheckGoal(charaBlock1, charaBlock2))
                {
                    m_GoalCount += 1;
                    isGoal = true;
                    OnGoalEffect(charaBlock1.UpLeftBlock, m_GoalBlockList[i]);
                    break;
                }
            }

            return isGoal;
        }



        #endregion

        #region GoalEffect
        /// <summary>
        /// Frees the four cells at once so the next gravity pass can use them, then animates only
        /// the visible upper-left quarter. It moves to half a cell left of and above the goal in
        /// 0.2 seconds, shrinks to zero over 0.5 seconds, and shifts by half a cell right and down
        /// and 2 back in z. All four quarters are then destroyed.
        /// </summary>
        private void OnGoalEffect(PrettyBlock charaBlock, Goal goal)
        {
            Res.Play(Res.SE.CharaExit);
            charaBlock.ChangeFaceSprite(Character.FaceKind.Smile);
            m_BlockArray[charaBlock.UpLeftBlock.Col, charaBlock.UpLeftBlock.Row] = null;
            m_BlockArray[charaBlock.UpRightBlock.Col, charaBlock.UpRightBlock.Row] = null;
            m_BlockArray[charaBlock.DownLeftBlock.Col, charaBlock.DownLeftBlock.Row] = null;
            m_BlockArray[charaBlock.DownRightBlock.Col, charaBlock.DownRightBlock.Row] = null;

            DG.Tweening.Sequence seq = DOTween.Sequence();
            var localPos = goal.transform.localPosition;
            localPos.x = localPos.x - m_BlockOffsetX / 2;
            localPos.y = localPos.y + m_BlockOffsetY / 2;

            seq.Append(charaBlock.transform.DOLocalMove(localPos, 0.2f))
                .AppendInterval(0.2f)
                .Join(charaBlock.transform.DOScale(Vector3.zero, 0.5f))
                .Append(charaBlock.transform.DOLocalMove(new Vector3(m_BlockOffsetX / 2, -m_BlockOffsetY / 2, -2), 0.5f).SetRelative())
                .AppendCallback(() =>
                {
                    Destroy(charaBlock.DownLeftBlock.gameObject);
                    Destroy(charaBlock.DownRightBlock.gameObject);
                    Destroy(charaBlock.UpRightBlock.gameObject);
                    Destroy(charaBlock.UpLeftBlock.gameObject);
                })
                .SetLink(charaBlock.gameObject);
            // InsertCallback puts the flash at 0.4 seconds on the sequence timeline, independent
            // of the appended steps.
            seq.InsertCallback(0.4f, () =>
            {
                GameObject flashObj = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockFlashEff"));
                flashObj.transform.position = goal.transform.position;
                flashObj.transform.SetLocalZ(-10);
            });
        }
        /// <summary>
        /// For each locked goal, passes its two cells to CheckUnLock and starts the unlock with the
        /// cell holding a Key: the first cell if it does, otherwise the second. Unlike GoalCheck it
        /// does not stop after one goal, so several goals can unlock in one pass.
        /// </summary>
        private bool UseKeyChack()
        {
            bool isKeyGoal = false;
            for (int i = 0; i < m_GoalBlockList.Count; i++)
            {
                if (m_GoalBlockList[i].IsLock)
                {
                    Block keyBlock1 = m_BlockArray[m_GoalBlockList[i].GoalPos1X, m_GoalBlockList[i].GoalPos1Y];
                    Block keyBlock2 = m_BlockArray[m_GoalBlockList[i].GoalPos2X, m_GoalBlockList[i].GoalPos2Y];
                    if (m_GoalBlockList[i].CheckUnLock(keyBlock1, keyBlock2))
                    {
                        if (keyBlock1 != null && keyBlock1.BlockKind == Block.Kind.Key)
                        {
                            OnUnlockGoal(keyBlock1, m_GoalBlockList[i]);
                            m_Step = Step.Wait;
                            isKeyGoal = true;
                        }
                        else
                        {
                            OnUnlockGoal(keyBlock2, m_GoalBlockList[i]);
                            m_Step = Step.Wait;
                            isKeyGoal = true;
                        }
                    }
                }
            }

            return isKeyGoal;
        }

        /// <summary>
        /// Timeline: the key moves onto the goal in 0.2 s, then after 0.2 s it flashes and hides.
        /// 0.4 s later the goal unlocks, and 0.5 s after that the cell is freed: 1.3 s in all,
        /// within the 1.5 s DownMoveBlocks waits. The key keeps its cell until then, and SetLink
        /// ties the sequence to this manager.
        /// </summary>
        private void OnUnlockGoal(Block targetKey, Goal targetGoal)
        {
            DOTween.Sequence()
            .Append(targetKey.transform.DOLocalMove(targetGoal.transform.localPosition, 0.2f))
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
                Res.Play(Res.SE.UnlockExit);
                GameObject flashObj = Instantiate(Resources.Load<GameObject>("Prefabs/GamePlay/Particle/BlockFlashEff"));
                flashObj.transform.position = targetGoal.transform.position;
                flashObj.transform.SetLocalZ(-10);
                targetKey.gameObject.SetActive(false);
            })
            .AppendInterval(0.4f)
            .AppendCallback(() =>
            {
                targetGoal.UnlockGoal();
            })
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                OnFinishUnlockGoal(targetKey);
            })
            .SetLink(gameObject);
        }

        /// <summary>
        /// Clears the key's cell by its stored coordinate and destroys it; the step stays Wait for
        /// the pending gravity pass.
        /// </summary>
        private void OnFinishUnlockGoal(Block targetKey)
        {
            m_BlockArray[targetKey.Col, targetKey.Row] = null;
            Destroy(targetKey.gameObject);
            m_Step = Step.Wait;
        }
        #endregion

        #region クリア判定処理

        /// <summary>
        /// Clear once the goals reached are at least the number of characters; with 2 characters,
        /// the second goal gives 2 &lt;= 2.
        /// </summary>
        private bool ClearCheck()
        {
            return (m_ClearBlockList.Count <= m_GoalCount);
        }

        #endregion

        #region ステイルメイト判定処理
        private bool IsStalemate()
        {
            return true;
        }
        #endregion
        #endregion
        /// <summary>
        /// Start lasts until input is first enabled; Playing accepts moves; Wait covers animations
        /// and delayed checks; Pause, Clear and GameOver stop input.
        /// </summary>
        public enum Step
        {
            Start,
            Playing,
            Wait,
            Pause,
            Clear,
            GameOver
        }

        public class BlockCoodinate
        {
            public int x, y;
            public BlockCoodinate(int _x, int _y)
            {
                x = _x;
                y = _y;
            }
        }

        #region クラスパラメーター

        /// <summary>
        /// Frame drawn behind the grid; GenerateStage sets its size from the column count.
        /// </summary>
        [SerializeField]
        SpriteRenderer spriteFrame;
        /// <summary>
        /// Side decorations set against the frame edges; SetStageMasta derives button positions
        /// from them.
        /// </summary>
        [SerializeField]
        SpriteRenderer m_DecolationLeft;
        [SerializeField]
        SpriteRenderer m_DecolationRight;

        /// <summary>
        /// Templates cloned for each block; m_baseBlock's local position is also the grid origin.
        /// </summary>
        [Header("Block")]
        [SerializeField]
        Block m_baseBlock;
        [SerializeField]
        PrettyBlock m_BasePrettyBlock;
        [SerializeField]
        PistonBlock m_BasePistonBlock;
        /// <summary>
        /// Normal blocks left on the board; at zero or below the board is perfect and cursor moves
        /// stop.
        /// </summary>
        int m_NormalBlockCount = 0;
        bool m_IsPerfectBlock = false;
        [SerializeField]
        Goal m_BaseGoal;

        /// <summary>
        /// Characters that have left through a goal, compared with m_ClearBlockList.Count by
        /// ClearCheck.
        /// </summary>
        int m_GoalCount = 0;
        /// <summary>
        /// Grid size from the stage data; zero until GenerateStage runs.
        /// </summary>
        int m_MaxCol = 0;
        int m_MaxRow = 0;
        [SerializeField]
        Transform m_BlockParent;
        /// <summary>
        /// Mission settings from SetStageMasta; the counts grow in CountColorbreakMission.
        /// </summary>
        DBMStage.MissionKind m_Mission1Kind;
        Block.ColorType m_Mission1Color;
        int m_Mission1Count;
        DBMStage.MissionKind m_Mission2Kind;
        Block.ColorType m_Mission2Color;
        int m_Mission2Count;
        /// <summary>
        /// Current phase, serialized so it shows in the Inspector; every input path tests it.
        /// </summary>
        [SerializeField]
        Step m_Step;

        /// <summary>
        /// Grid cursor for keyboard and gamepad play.
        /// </summary>
        [Header("GamePad")]
        [SerializeField]
        SpriteRenderer imgBlockCursor;
        #endregion
        #region クラスフィールド

        private static EscapeManager s_Instance;
        /// <summary>
        /// Instantiated copy of the stage asset; cursor wrapping reads its width and height.
        /// </summary>
        StageData m_StageData;
        bool m_IsSetBlackBlock;
        bool m_IsSetWallBlock;
        bool m_IsSetSpikeBlock;
        bool m_IsSetKeyBlock;
        bool m_IsSetBoxBlock;
        bool m_IsSetPistonBlock;

        /// <summary>
        /// Cursor cell, x the column and y the row; both must stay inside the stage size because
        /// SelectedBlock indexes m_BlockArray with them.
        /// </summary>
        public Vector2Int m_CursorBlock;
        #endregion

        /// <summary>
        /// Seconds passed to CheckLongPress; the interval also sets the cursor tween duration.
        /// </summary>
        private const float LongPressStartTime = 0.5f;
        private const float LongPressIntervalTime = 0.1f;
        #region デリゲート
        /// <summary>
        /// Callbacks for the surrounding game, invoked without null checks, so each must be
        /// assigned before its event can occur.
        /// </summary>
        public Action onAddEfforts;
        public Action<DBMStage.MissionKind, int, int> onChangeCountMission;
        public Action onClearGame;
        public Action onGameOver;
        public Action<int> onAddScore;
        public Action onPerfectBlock;
        public Action<float, float> onBtnPos;

        #endregion

    }
}
