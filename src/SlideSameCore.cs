/*
 * BlockArray is indexed [column, row], and each tile sits 0.62 units per column and per row from
 * the base tile, so row 0 is lowest until the board is flipped. Keyboard input and the OnSelect
 * methods choose a slide or a fall, with left and right, and the fall direction, swapped while
 * isReverse is set. ReverseBlocks turns the tile parent 180 degrees and then drops the tiles
 * toward the new bottom. SelectBlock clears a same-colour group found by a flood fill that marks
 * tiles explored, then lets the remaining tiles fall, reports an effort and tests for an empty
 * board.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Owns the 20x20 tile grid: slides, board flip, group clearing and the win check, reporting moves,
/// the score, and the win through the public actions.
/// </summary>
public class SlideSameCore : MonoBehaviour
{
	/// <summary>
	/// Column x and row y of one cell, used to hand the empty cells left by a slide to AddBlocks.
	/// </summary>
	public class BlockCoodinate
	{
		public int x;

		public int y;

		public BlockCoodinate(int _x, int _y)
		{
			x = _x;
			y = _y;
		}
	}

	/// <summary>
	/// Holds null for an empty cell; every move keeps each Block's own coordinates in step through
	/// SetCoordinate.
	/// </summary>
	private Block[,] BlockArray = new Block[20, 20];

	/// <summary>
	/// Filled during one DeleteChainBlocks call and cleared at its end.
	/// </summary>
	private List<Block> m_DeleteBlockList = new List<Block>();

	private List<Block> m_NextBlockList = new List<Block>();

	private float m_BlockOffsetX = 0.62f;

	private float m_BlockOffsetY = 0.62f;

	private static SlideSameCore s_Instance;

	/// <summary>
	/// True after an odd number of flips; it decides which slide and which fall each input maps to.
	/// </summary>
	private bool isReverse;

	[SerializeField]
	private Block baseBlock;

	[SerializeField]
	private Transform m_NextBlockParent;

	private const float NextBlockOffsetY = 0.8f;

	[SerializeField]
	private Transform m_BlockParent;

	public System.Action onAddEfforts;

	public System.Action onClearGame;

	public System.Action<int> onAddScore;

	public static SlideSameCore Instance
	{
		get
		{
			// Searches the scene again when no instance is cached or the cached one has been
			// destroyed.
			if (s_Instance == null || s_Instance.gameObject == null)
			{
				s_Instance = Object.FindObjectOfType<SlideSameCore>();
			}
			return s_Instance;
		}
	}

	public Block BaseBlock => baseBlock;

	public void OnSelectRight()
	{
		if (isReverse)
		{
			LeftMoveBlocks();
		}
		else
		{
			RightMoveBlocks();
		}
	}

	public void OnSelectLeft()
	{
		if (isReverse)
		{
			RightMoveBlocks();
		}
		else
		{
			LeftMoveBlocks();
		}
	}

	public void OnSelectUp()
	{
		ReverseBlocks();
	}

	public void OnSelectDown()
	{
		// While flipped, tiles fall toward row 19, since the 180-degree turn puts that row at the
		// bottom.
		if (isReverse)
		{
			UpMoveBlocks();
		}
		else
		{
			DownMoveBlocks();
		}
	}

	private void CreateBlockField()
	{
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < 20; j++)
			{
				Block block = Object.Instantiate(baseBlock, m_BlockParent);
				// For example, column 3, row 2 is placed 1.86 right of and 1.24 above the base
				// tile.
				block.transform.localPosition = new Vector2(baseBlock.transform.localPosition.x + m_BlockOffsetX * j, baseBlock.transform.localPosition.y + m_BlockOffsetY * i);
				block.gameObject.SetActive(true);
				block.gameObject.name = "Block_" + block.colorType;
				block.SetCoordinate(j, i);
				BlockArray[j, i] = block;
			}
		}
	}

	private void InitNextBlocks()
	{
	}

	private Block CreateNextBlock()
	{
		// One counter per colour value 0 to 6, filled by counting every tile on the grid.
		List<int> colorCounts = new List<int>();
		for (int i = 0; i < 7; i++)
		{
			colorCounts.Add(0);
		}
		for (int j = 0; j < 20; j++)
		{
			for (int k = 0; k < 20; k++)
			{
				if (BlockArray[k, j] != null)
				{
					colorCounts[(int)BlockArray[k, j].colorType]++;
				}
			}
		}
		Block.ColorType colorType;
		do
		{
			Block.ColorType candidate = (Block.ColorType)Random.Range(0, colorCounts.Count);
			// A colour with no tiles left becomes None, forcing another draw, so only colours
			// still on the board are chosen.
			colorType = ((colorCounts[(int)candidate] <= 0) ? Block.ColorType.None : candidate);
		}
		while (colorType == Block.ColorType.None);
		Block block = Object.Instantiate(baseBlock, m_NextBlockParent);
		block.SetBlockData(new BlockData { kind = block.BlockKind, colorType = colorType });
		block.gameObject.SetActive(true);
		return block;
	}

	public void ChangeDifficult()
	{
		// Old tiles and queued next blocks are destroyed first, so the new field never mixes with
		// the previous one.
		ResetField();
		CreateBlockField();
		InitNextBlocks();
	}

	private void ResetField()
	{
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < 20; j++)
			{
				if (BlockArray[j, i] != null)
				{
					Object.Destroy(BlockArray[j, i].gameObject);
					BlockArray[j, i] = null;
				}
			}
		}
		for (int k = 0; k < m_NextBlockList.Count; k++)
		{
			Object.Destroy(m_NextBlockList[k].gameObject);
			m_NextBlockList[k] = null;
		}
		m_NextBlockList.Clear();
	}

	private void Update()
	{
		InputChack();
	}

	private void InputChack()
	{
		if (Input.GetKeyDown(KeyCode.A))
		{
			OnSelectLeft();
		}
		else if (Input.GetKeyDown(KeyCode.D))
		{
			OnSelectRight();
		}
		else if (Input.GetKeyDown(KeyCode.W))
		{
			OnSelectUp();
		}
		else if (Input.GetKeyDown(KeyCode.S))
		{
			OnSelectDown();
		}
	}

	public void SelectBlock(Block selectBlock)
	{
		bool flag = false;
		// Only a tile with at least one same-coloured orthogonal neighbour is cleared, so a lone
		// tile does nothing; the bounds tests keep every index within 0 to 19.
		if (selectBlock.Col > 0 && BlockArray[selectBlock.Col - 1, selectBlock.Row] != null && selectBlock.colorType == BlockArray[selectBlock.Col - 1, selectBlock.Row].colorType)
		{
			flag = true;
		}
		if (selectBlock.Col < 19 && BlockArray[selectBlock.Col + 1, selectBlock.Row] != null && selectBlock.colorType == BlockArray[selectBlock.Col + 1, selectBlock.Row].colorType)
		{
			flag = true;
		}
		if (selectBlock.Row > 0 && BlockArray[selectBlock.Col, selectBlock.Row - 1] != null && selectBlock.colorType == BlockArray[selectBlock.Col, selectBlock.Row - 1].colorType)
		{
			flag = true;
		}
		if (selectBlock.Row < 19 && BlockArray[selectBlock.Col, selectBlock.Row + 1] != null && selectBlock.colorType == BlockArray[selectBlock.Col, selectBlock.Row + 1].colorType)
		{
			flag = true;
		}
		if (flag)
		{
			DeleteChainBlocks(selectBlock);
		}
	}

	/// <summary>
	/// Flood fill over same-coloured neighbours. Each visited tile is marked explored and counts
	/// itself once; later visits add nothing.
	/// </summary>
	public int CountChainBlock(Block centerBlock)
	{
		int count = 1;
		// The explored mark stays set after counting, so counting the same group again returns 0
		// unless the flags are cleared elsewhere.
		if (centerBlock.IsExplored)
		{
			return 0;
		}
		centerBlock.IsExplored = true;
		Block block = null;
		if (centerBlock.Col > 0)
		{
			block = BlockArray[centerBlock.Col - 1, centerBlock.Row];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				count += CountChainBlock(block);
			}
		}
		if (centerBlock.Col < 19)
		{
			block = BlockArray[centerBlock.Col + 1, centerBlock.Row];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				count += CountChainBlock(block);
			}
		}
		if (centerBlock.Row > 0)
		{
			block = BlockArray[centerBlock.Col, centerBlock.Row - 1];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				count += CountChainBlock(block);
			}
		}
		if (centerBlock.Row < 19)
		{
			block = BlockArray[centerBlock.Col, centerBlock.Row + 1];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				count += CountChainBlock(block);
			}
		}
		return count;
	}

	public void DeleteChainBlocks(Block selectBlock)
	{
		m_DeleteBlockList.Add(selectBlock);
		ExplorChainDelete(selectBlock);
		// The list can hold a tile more than once, so each tile is counted once.
		onAddScore(m_DeleteBlockList.Distinct().Count());
		for (int i = 0; i < m_DeleteBlockList.Count; i++)
		{
			// Cells are emptied before the fall below, so the fall closes up the cleared gaps.
			BlockArray[m_DeleteBlockList[i].Col, m_DeleteBlockList[i].Row] = null;
			Object.Destroy(m_DeleteBlockList[i].gameObject);
		}
		m_DeleteBlockList.Clear();
		// The fall follows the flip state: toward row 19 when flipped and toward row 0 otherwise.
		if (isReverse)
		{
			UpMoveBlocks();
		}
		else
		{
			DownMoveBlocks();
		}
		onAddEfforts();
		// The win check runs after the fall and the effort report, and fires only when all 400
		// cells are empty.
		if (ClearCheck())
		{
			onClearGame();
		}
	}

	private bool ClearCheck()
	{
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < 20; j++)
			{
				if (BlockArray[j, i] != null)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void ExplorChainDelete(Block centerBlock)
	{
		if (centerBlock.IsExplored)
		{
			return;
		}
		centerBlock.IsExplored = true;
		Block block = null;
		if (centerBlock.Col > 0)
		{
			block = BlockArray[centerBlock.Col - 1, centerBlock.Row];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				// Each neighbour is listed before the recursive call checks its explored mark, so
				// a tile reached from several sides is listed several times.
				m_DeleteBlockList.Add(block);
				ExplorChainDelete(block);
			}
		}
		if (centerBlock.Col < 19)
		{
			block = BlockArray[centerBlock.Col + 1, centerBlock.Row];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				m_DeleteBlockList.Add(block);
				ExplorChainDelete(block);
			}
		}
		if (centerBlock.Row > 0)
		{
			block = BlockArray[centerBlock.Col, centerBlock.Row - 1];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				m_DeleteBlockList.Add(block);
				ExplorChainDelete(block);
			}
		}
		if (centerBlock.Row < 19)
		{
			block = BlockArray[centerBlock.Col, centerBlock.Row + 1];
			if (block != null && centerBlock.colorType == block.colorType)
			{
				m_DeleteBlockList.Add(block);
				ExplorChainDelete(block);
			}
		}
	}

	/// <summary>
	/// Packs every row toward column 19, keeping tile order. freeCol is the next free column
	/// counted from the right; a tile already sitting at freeCol stays put.
	/// </summary>
	public void RightMoveBlocks()
	{
		bool moved = false;
		List<BlockCoodinate> emptyList = new List<BlockCoodinate>();
		for (int i = 0; i < 20; i++)
		{
			int freeCol = 19;
			for (int j = 19; j >= 0; j--)
			{
				// For example, a row with tiles at columns 2 and 19 keeps the tile at 19, moves
				// the tile at column 2 to 18, and ends with freeCol 17.
				if (j == freeCol && BlockArray[j, i] != null)
				{
					freeCol--;
				}
				else if (BlockArray[j, i] != null)
				{
					BlockArray[freeCol, i] = BlockArray[j, i];
					BlockArray[j, i] = null;
					BlockArray[freeCol, i].SetCoordinate(freeCol, i);
					BlockArray[freeCol, i].transform.DOLocalMove(new Vector3(baseBlock.transform.localPosition.x + m_BlockOffsetX * freeCol, baseBlock.transform.localPosition.y + m_BlockOffsetY * i), 0.3f);
					freeCol--;
					moved = true;
				}
			}
			// freeCol 19 means the row was empty and -1 means it was full; neither case records an
			// empty cell.
			if (freeCol != 19 && freeCol >= 0)
			{
				emptyList.Add(new BlockCoodinate(freeCol, i));
			}
		}
		// An effort counts only when some tile actually moved, so sliding an already packed board
		// costs nothing.
		if (moved)
		{
			onAddEfforts();
			StartCoroutine(AddBlocks(emptyList));
		}
	}

	/// <summary>
	/// Mirror of RightMoveBlocks: packs rows toward column 0, and freeCol is the first free column
	/// after packing.
	/// </summary>
	public void LeftMoveBlocks()
	{
		bool moved = false;
		List<BlockCoodinate> emptyList = new List<BlockCoodinate>();
		for (int i = 0; i < 20; i++)
		{
			int freeCol = 0;
			for (int j = 0; j < 20; j++)
			{
				if (j == freeCol && BlockArray[j, i] != null)
				{
					freeCol++;
				}
				else if (BlockArray[j, i] != null)
				{
					BlockArray[freeCol, i] = BlockArray[j, i];
					BlockArray[j, i] = null;
					BlockArray[freeCol, i].SetCoordinate(freeCol, i);
					BlockArray[freeCol, i].transform.DOLocalMove(new Vector3(baseBlock.transform.localPosition.x + m_BlockOffsetX * freeCol, baseBlock.transform.localPosition.y + m_BlockOffsetY * i), 0.3f);
					freeCol++;
					moved = true;
				}
			}
			// For example, a row with 5 tiles packed left gives freeCol 5, so column 5 is recorded as
			// the first empty cell.
			if (freeCol <= 19 && freeCol != 0)
			{
				emptyList.Add(new BlockCoodinate(freeCol, i));
			}
		}
		if (moved)
		{
			onAddEfforts();
			StartCoroutine(AddBlocks(emptyList));
		}
	}

	/// <summary>
	/// Packs each column toward row 19 in the same way as the row slides, but reports no effort and
	/// collects no empty cells.
	/// </summary>
	public void UpMoveBlocks()
	{
		for (int i = 0; i < 20; i++)
		{
			int freeRow = 19;
			for (int j = 19; j >= 0; j--)
			{
				if (j == freeRow && BlockArray[i, j] != null)
				{
					freeRow--;
				}
				else if (BlockArray[i, j] != null)
				{
					BlockArray[i, freeRow] = BlockArray[i, j];
					BlockArray[i, j] = null;
					BlockArray[i, freeRow].SetCoordinate(i, freeRow);
					BlockArray[i, freeRow].transform.DOLocalMove(new Vector3(baseBlock.transform.localPosition.x + m_BlockOffsetX * i, baseBlock.transform.localPosition.y + m_BlockOffsetY * freeRow), 0.3f);
					freeRow--;
				}
			}
		}
	}

	/// <summary>
	/// Packs each column toward row 0, keeping tile order; this is the fall used after clears and
	/// flips while the board is unflipped.
	/// </summary>
	public void DownMoveBlocks()
	{
		for (int i = 0; i < 20; i++)
		{
			int freeRow = 0;
			for (int j = 0; j < 20; j++)
			{
				if (j == freeRow && BlockArray[i, j] != null)
				{
					freeRow++;
				}
				else if (BlockArray[i, j] != null)
				{
					BlockArray[i, freeRow] = BlockArray[i, j];
					BlockArray[i, j] = null;
					BlockArray[i, freeRow].SetCoordinate(i, freeRow);
					BlockArray[i, freeRow].transform.DOLocalMove(new Vector3(baseBlock.transform.localPosition.x + m_BlockOffsetX * i, baseBlock.transform.localPosition.y + m_BlockOffsetY * freeRow), 0.3f);
					freeRow++;
				}
			}
		}
	}

	private void ReverseBlocks()
	{
		// The 180-degree turn takes 0.3 seconds, and the fall is invoked 0.35 seconds later so it
		// starts after the turn ends; OnSelectDown reads the already toggled flag.
		m_BlockParent.transform.DOBlendableRotateBy(new Vector3(0f, 0f, 180f), 0.3f, RotateMode.LocalAxisAdd);
		isReverse = !isReverse;
		Invoke("OnSelectDown", 0.35f);
	}

	private IEnumerator AddBlocks(List<BlockCoodinate> emptyList)
	{
		yield break;
	}
}
