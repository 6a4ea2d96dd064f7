using UnityEngine;
using System.Collections.Generic;
using System;

/// 는 게임데이터 데이터베이스
[Serializable]
public class GameData : ScriptableObject
{
    public int          stageCount; //스테이지 개수 
    public float        ballSpeed;
    /// <summary>
    /// Indexed from 0.
    /// </summary>
    public List<StageData>  stageList; // 스테이지 리스트(0~)
}
