/*
 * Destroys a particle effect's GameObject once lifeTime seconds have passed since it started
 * playing. The countdown begins in Start if any ParticleSystem here or in a child plays on awake,
 * or else in Play; Stop either destroys the object at once or halts the systems and the countdown.
 */
using UnityEngine;

public class ParticleLifeTimeControll : MonoBehaviour
{
    /// <summary>
    /// パーティクルの再生時間(ループ起動の場合は一周の時間)
    /// </summary>
    public float LifeTime { get { return lifeTime; } }
    [SerializeField]
    protected float lifeTime = 2.0f;

    //パーティクルの実行中のカウント
    protected float countTime;

    //開始しているか？
    protected bool isStarted;

    protected ParticleSystem[] Particles
    {
        get
        {
            if (particles == null)
            {
                // Cached on first use, holding the systems on this object and its children found
                // at that moment.
                particles = GetComponentsInChildren<ParticleSystem>();
            }
            return particles;
        }
    }
    protected ParticleSystem[] particles;

    protected virtual void Start()
    {
        // Play may have run before Start, and returning here keeps its reset count.
        if (isStarted) { return; }

        bool started = false;

        //最初の再生ボタンが押されているもののみ動く
        foreach (ParticleSystem p in Particles)
        {
            if (p.main.playOnAwake)
            {
                started = true;
            }
        }

        isStarted = started;
        countTime = 0;
    }

    protected virtual void Update()
    {
        if (isStarted)
        {
            countTime += Time.deltaTime;
            // For example, lifeTime 2 at 60 frames per second destroys the object after about 120
            // frames.
            if (countTime >= lifeTime)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// 再生
    /// </summary>
    public virtual void Play()
    {
        foreach (ParticleSystem p in Particles)
        {
            p.Play();
        }
        isStarted = true;
        countTime = 0;
    }

    /// <summary>
    /// 停止
    /// </summary>
    public virtual void Stop()
    {
        Stop(true);
    }

    /// <summary>
    /// 停止
    /// </summary>
    /// <param name="isDestroy">停止時にDestroyするか</param>
    public virtual void Stop(bool isDestroy)
    {
        if (isDestroy)
        {
            Destroy(gameObject);
        }
        else
        { 
            foreach (ParticleSystem p in Particles)
            {
                p.Stop();
            }
            // Counting pauses here rather than resetting, until Play sets countTime back to zero.
            isStarted = false;
        }
    }
}
