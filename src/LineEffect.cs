/*
 * Animates a line whose first point sweeps between two corners, then fans out copies of it, folds
 * them back, retracts it and pauses before repeating. Update adds a timer scaled by m_TimeSpeed
 * and dispatches on m_Step. The sweep and the retract read that timer, while the Duplicate phase
 * is driven by chained coroutines whose last callback sets Back and clears the timer. Wait then
 * restarts the cycle.
 */
using System;
using System.Collections;
using UnityEngine;

public class LineEffect : MonoBehaviour
{
    [SerializeField]
    private LineRenderer mainLine;
    [SerializeField]
    private LineRenderer[] mirrorLines;

    /// <summary>
    /// Scales how fast m_Time grows; at 0.25, a phase that ends once m_Time passes 1 lasts about
    /// four seconds.
    /// </summary>
    [SerializeField]
    private float m_TimeSpeed = 0.25f;

    private const float LimitY = 5.4f;
    private const float StartX = -1.0f;
    private const float EndY = 9.75f;


    /// <summary>
    /// Only point 0 of mainLine moves between these two corners; this code never sets its point 1.
    /// </summary>
    private static readonly Vector2 StartLine = new Vector2(StartX, -LimitY);
    private static readonly Vector2 EndLine = new Vector2(EndY, LimitY);

    [SerializeField]
    private float m_Time;

    [SerializeField]
    private Step m_Step;

    private enum Step
    {
        Start,
        Duplicate,
        Back,
        Wait
    }

    /// <summary>
    /// Compared against m_Time, so at the default speed the pause lasts about 12 seconds.
    /// </summary>
    private const float WaitTime = 3f;

    void Start()
    {
        mainLine.gameObject.SetActive(false);
        mainLine.SetPosition(0, StartLine);
    }

    // Update is called once per frame
    void Update()
    {
        m_Time += Time.deltaTime * m_TimeSpeed;

        // Duplicate has no case, so while the coroutines run Update only keeps adding to m_Time,
        // which the last callback clears.
        switch (m_Step)
        {
            case Step.Start:
                PlayFirstLineStart();
                break;
            case Step.Back:
                PlayFirstLineBack();
                break;
            case Step.Wait:
                if (m_Time >= WaitTime)
                {
                    m_Time = 0;
                    m_Step = Step.Start;
                    // Puts point 0 back at the start while the line is still hidden;
                    // PlayFirstLineStart activates it on its first frame.
                    mainLine.SetPosition(0, StartLine);
                }
                break;
        }
    }

    void PlayFirstLineStart()
    {
        if (m_Time <= 1f)
        {
            // Example: at m_Time 0.5, point 0 sits at (4.375, 0), halfway between the corners.
            var pos = Vector2.Lerp(StartLine, EndLine, m_Time);

            mainLine.SetPosition(0, pos);
            mainLine.gameObject.SetActive(true);
        }
        else
        {
            m_Time = 0f;
            m_Step = Step.Duplicate;
            // Called here rather than from Update, so the coroutine chain starts once per cycle.
            PlayDuplicateStep();
        }
    }

    void PlayFirstLineBack()
    {
        if (m_Time <= 1f)
        {
            var pos = Vector2.Lerp(EndLine, StartLine, m_Time);

            mainLine.SetPosition(0, pos);
        }
        else
        {
            m_Time = 0f;
            m_Step = Step.Wait;
            mainLine.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each stage copies a line's points onto a mirror, slides it 1 unit left (StartX) or right,
    /// then waits a second. Only one callback in each pair goes on, and both twins take the same
    /// time. Mirrors 0 to 4 fan outward from mainLine, then 3 and 4 slide back, 1 and 2 fold inward
    /// from them, and 0 finally slides back over mainLine before Back.
    /// </summary>
    void PlayDuplicateStep()
    {
        StartCoroutine(AsyncLineEffect(StartX, mirrorLines[0], mainLine, 1, () =>
        {
            StartCoroutine(AsyncLineEffect(StartX, mirrorLines[1], mirrorLines[0], 1, null));
            StartCoroutine(AsyncLineEffect(1, mirrorLines[2], mainLine, 1, () =>
            {
                StartCoroutine(AsyncLineEffect(StartX, mirrorLines[3], mirrorLines[1], 1, null));
                StartCoroutine(AsyncLineEffect(1, mirrorLines[4], mirrorLines[2], 1, () =>
                {
                    StartCoroutine(AsyncLineEffect(1, mirrorLines[3], mirrorLines[3], 1, null));
                    StartCoroutine(AsyncLineEffect(StartX, mirrorLines[4], mirrorLines[4], 1, () =>
                    {
                        // Mirrors 3 and 4 now lie over 1 and 2, so they are hidden and 1 and 2
                        // restart from their positions.
                        mirrorLines[3].gameObject.SetActive(false);
                        mirrorLines[4].gameObject.SetActive(false);
                        StartCoroutine(AsyncLineEffect(1f, mirrorLines[1], mirrorLines[3], 1, null));
                        StartCoroutine(AsyncLineEffect(StartX, mirrorLines[2], mirrorLines[4], 1, () =>
                        {
                            mirrorLines[1].gameObject.SetActive(false);
                            mirrorLines[2].gameObject.SetActive(false);

                            StartCoroutine(AsyncLineEffect(1f, mirrorLines[0], mirrorLines[0], 1, () =>
                            {
                                mirrorLines[0].gameObject.SetActive(false);
                                m_Step = Step.Back;
                                m_Time = 0;
                            }));
                        }));
                    }));
                }));
            }));
        }));
    }

    void Initialize()
    {
        m_Step = Step.Start;
        m_Time = 0;
        mainLine.SetPosition(0, StartLine);

        foreach (var line in mirrorLines)
        {
            line.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Both points are read before anything moves, so line and copyBaseLine may be the same
    /// renderer. The slide uses plain Time.deltaTime, so it takes about one second whatever
    /// m_TimeSpeed is.
    /// </summary>
    private IEnumerator AsyncLineEffect(float slideX, LineRenderer line, LineRenderer copyBaseLine, float waitTime, Action onFinish)
    {
        line.gameObject.SetActive(true);

        var copiedP1 = copyBaseLine.GetPosition(0);
        var copiedP2 = copyBaseLine.GetPosition(1);

        line.SetPosition(0, copiedP1);
        line.SetPosition(1, copiedP2);

        var slideVal = Vector3.right * slideX;

        float t = 0f;
        //move
        while(t < 1f)
        {
            var delta = Time.deltaTime;
            t += delta;

            var pos1 = Vector2.Lerp(copiedP1, copiedP1 + slideVal, t);
            var pos2 = Vector2.Lerp(copiedP2, copiedP2 + slideVal, t);

            line.SetPosition(0, pos1);
            line.SetPosition(1, pos2);

            yield return null;
        }

        line.SetPosition(0, copiedP1 + slideVal);
        line.SetPosition(1, copiedP2 + slideVal);

        // The callback runs this long after the slide ends; a null onFinish ends the chain.
        yield return new WaitForSeconds(waitTime);

        onFinish?.Invoke();
    }
}
