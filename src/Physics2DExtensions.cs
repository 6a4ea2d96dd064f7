/*
 * Lets a Rigidbody2D accept a 3D ForceMode by rescaling the vector so that a plain continuous
 * AddForce call reproduces that mode over one fixed physics step.
 */
using UnityEngine;

/// <summary>
/// Physics2D拓展
/// </summary>
public static class Physics2DExtensions
{
    /// <summary>
    /// 添加力，使2D刚体有力加入力效果
    /// </summary>
    /// <param name="rigidbody2D"></param>
    /// <param name="force"></param>
    /// <param name="mode"></param>
    public static void AddForce(this Rigidbody2D rigidbody2D,Vector2 force,ForceMode mode=ForceMode.Force)
    {
        switch (mode)
        {
            case ForceMode.Force:
                rigidbody2D.AddForce(force);
                break;
            case ForceMode.Impulse:
                // An impulse is spread over one step, so force 2 with a fixedDeltaTime of 0.02
                // becomes 100.
                rigidbody2D.AddForce(force/Time.fixedDeltaTime);
                break;
            case ForceMode.Acceleration:
                // Acceleration ignores mass, so multiplying by mass cancels the division by mass
                // that F = ma applies.
                rigidbody2D.AddForce(force * rigidbody2D.mass);
                break;
            case ForceMode.VelocityChange:
                // Combines both rescalings, so mass 2, a velocity change of 1 and a step of 0.02
                // give 100.
                rigidbody2D.AddForce(force*rigidbody2D.mass/Time.fixedDeltaTime);
                break;
            default:
                break;
        }
    }
    /// <summary>
    ///添加力，使2D刚体有力加入力效果
    /// </summary>
    /// <param name="rigidbody2D"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="mode"></param>
    public static void AddForce(this Rigidbody2D rigidbody2D,float x ,float y,ForceMode mode = ForceMode.Force)
    {
        AddForce(rigidbody2D, new Vector2(x, y), mode);
    }
}
