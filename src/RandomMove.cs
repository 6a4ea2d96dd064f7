/*
 * Wanders an object back and forth between two child marker points, pointLeft and pointRight.
 * Awake reads the markers' world positions once, so moving the markers later does not change the
 * range. Start picks the first leg and starts a coroutine that interpolates linearly from the
 * leg's start to a random target over a random duration. When a leg ends, the next one is chosen
 * from wherever the object stopped. Reset builds the markers in the editor, and OnDrawGizmos draws
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RandomMove : MonoBehaviour
{
    //動く幅の左右下限地点
    private Vector3 leftLimitPoint = Vector3.zero;
    private Vector3 rightLimitPoint = Vector3.zero;

    //向かう目的地の切り替え最短時間
    [SerializeField]
    private float switchNextMinTime = 1.0f;
    //向かう目的地の切り替え最長時間
    [SerializeField]
    private float switchNextMaxTime = 3.0f;
    //最低でも指定し地点まで動かす長さ
    [SerializeField]
    private float minMovePer = 0.3f;
    //最長地点
    [SerializeField]
    private float maxMovePer = 1.0f;

    //切替時の始点
    private Vector3 startPoint = Vector3.zero;
    //切替時の目的地
    private Vector3 nextTargetPoint = Vector3.zero;


    //動作コルーチン
    private IEnumerator moveRoutine;

    //デバッグ用
    [SerializeField]
    private float gizmoRadius = 0.5f;
    [SerializeField]
    private Color gizmoColor1 = Color.yellow;
    [SerializeField]
    private Color gizmoColor2 = Color.cyan;

    private Transform pointLeft;
    private Transform pointRight;

    private float moveTime = 0.0f;
    private float countTime = 0.0f;

    private void Awake()
    {
        this.pointLeft = this.FindChildComponent<Transform>("pointLeft");
        this.pointRight = this.FindChildComponent<Transform>("pointRight");

        this.leftLimitPoint = this.pointLeft.transform.position;
        this.rightLimitPoint = this.pointRight.transform.position;
    }

    private void Start()
    {
        this.DecideNextMove();

        this.moveRoutine = MoveRoutine();
        this.StartCoroutine(this.moveRoutine);
    }

    /// <summary>
    /// 次の動きに切り替える処理
    /// </summary>
    void DecideNextMove()
    {
        // The new leg starts from the current position. Lerp clamps at the end of the previous
        // leg, so this equals the previous target.
        this.startPoint = this.transform.position;

        // The target is a random fraction of the way from left to right. With minMovePer 0.3 and
        // maxMovePer 1.0 it lands between 30% and 100% of the span; for example, 0.5 gives the
        // midpoint.
        this.nextTargetPoint = Vector3.Lerp(this.leftLimitPoint, this.rightLimitPoint, UnityEngine.Random.Range(this.minMovePer, this.maxMovePer));

        this.moveTime = UnityEngine.Random.Range(this.switchNextMinTime, this.switchNextMaxTime);
        // Zeroing the counter here restarts the interpolation from per = 0 on the next frame.
        this.countTime = 0.0f;
    }

    /// <summary>
    /// 目的地までのイージング
    /// </summary>
    /// <returns></returns>
    IEnumerator MoveRoutine()
    {
        while (true)
        {
            this.countTime += Time.deltaTime;

            // per can exceed 1 on the last frame of a leg, but Vector3.Lerp clamps it, so the
            // object lands exactly on the target.
            var per = this.countTime / this.moveTime;

            var newPoint = Vector3.Lerp(this.startPoint, this.nextTargetPoint, per);

            this.transform.position = newPoint;

            // The check runs after moving, so the frame that finishes a leg still places the
            // object on its target before the next leg is chosen.
            if (this.countTime >= this.moveTime)
            {
                this.DecideNextMove();
            }

            yield return null;
        }
    }

    // 初期設定
    void Reset()
    {
        if (this.pointLeft == null)
        {
            var findPointObj = this.FindChildComponent<Transform>("pointLeft");
            if (findPointObj == null)
            {
                var newGobj = new GameObject("pointLeft");
                newGobj.transform.SetParentAndZero(this.transform);
                this.pointLeft = newGobj.transform;
            }
            else
            {
                this.pointLeft = findPointObj;
            }
        }
        if (this.pointRight == null)
        {
            var findPointObj = this.FindChildComponent<Transform>("pointRight");
            if (findPointObj == null)
            {
                var newGobj = new GameObject("pointRight");
                newGobj.transform.SetParentAndZero(this.transform);
                this.pointRight = newGobj.transform;
            }
            else
            {
                this.pointRight = findPointObj;
            }
        }

        this.pointLeft.transform.localPosition = new Vector3(-1f, 0f, 0f);
        this.pointRight.transform.localPosition = new Vector3(1f, 0f, 0f);
    }

    /// <summary>
    /// Draws both markers in the scene view, finding them by name if they aren't cached yet. The
    /// left sphere is still drawn when the right marker is missing.
    /// </summary>
    void OnDrawGizmos()
    {
        if (this.pointLeft == null)
        {
            this.pointLeft = this.FindChildComponent<Transform>("pointLeft");
            if (this.pointLeft == null)
            {
                return;
            }
        }

        Gizmos.color = this.gizmoColor1;
        Gizmos.DrawWireSphere(this.pointLeft.transform.position, this.gizmoRadius);

        if (this.pointRight == null)
        {
            this.pointRight = this.FindChildComponent<Transform>("pointRight");
            if (this.pointRight == null)
            {
                return;
            }
        }

        Gizmos.color = this.gizmoColor2;
        Gizmos.DrawWireSphere(this.pointRight.transform.position, this.gizmoRadius);
    }
}
