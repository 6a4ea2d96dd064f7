/*
 * Holds a stage's numbers and two block-data lists as a Unity asset; SetTestData fills a 20 by 20
 * board list row by row.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StageData : ScriptableObject
{
	public int stageNo;

	public int stageRound;

	public int dropRate;

	public int stageWidth;

	public int stageHeight;

	public List<BlockData> blockDataList = new List<BlockData>();

	public List<BlockData> goalDataList = new List<BlockData>();

	public StageData(bool isTestData)
	{
		if (isTestData)
		{
			SetTestData();
		}
	}

	public StageData()
	{
	}

	public void SetTestData()
	{
		stageNo = 1;
		stageRound = 1;
		blockDataList = new List<BlockData>();
		for (int i = 0; i < 20; i++)
		{
			for (int j = 0; j < 20; j++)
			{
				BlockData blockData = new BlockData();
				blockData.kind = Block.Kind.None;
				blockData.x = j;
				blockData.y = i;
				// Each row takes the colour whose enum value equals its row index, e.g. row 3 gets
				// (Block.ColorType)3.
				blockData.colorType = (Block.ColorType)i;
				blockDataList.Add(blockData);
			}
		}
	}
}
