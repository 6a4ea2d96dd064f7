using UnityEngine;

/// <summary>
/// Transform の拡張クラス
/// </summary>
public static class TransformExtensions
{
/// <summary>
/// local Pos X の座標を指定した値にする
/// </summary>
    public static void SetLocalX(this Transform tf, float x)
  {
    // localPosition is a struct copy; it must be written back for the change to apply.
    Vector3 localPosition = tf.localPosition;
    localPosition.x = x;
    tf.localPosition = localPosition;
  }

/// <summary>
/// localPos Y の座標を指定した値にする
/// </summary>
    public static void SetLocalY(this Transform tf, float y)
  {
    Vector3 localPosition = tf.localPosition;
    localPosition.y = y;
    tf.localPosition = localPosition;
  }

/// <summary>
/// localPos Z の座標を指定した値にする
/// </summary>
    public static void SetLocalZ(this Transform tf, float z)
  {
    Vector3 localPosition = tf.localPosition;
    localPosition.z = z;
    tf.localPosition = localPosition;
  }

/// <summary>
/// world Pos で X の座標を指定した値にする
/// </summary>
    public static Vector3 SetPosX(this Transform transform, float x)
  {
    // Returns the new world position so callers can use it without reading it back.
    Vector3 pos = transform.position;
    pos.x = x;
    transform.position = pos;
    return pos;
  }

/// <summary>
/// world Pos で Y の座標を指定した値にする
/// </summary>
    public static Vector3 SetPosY(this Transform transform, float y)
  {
    Vector3 pos = transform.position;
    pos.y = y;
    transform.position = pos;
    return pos;
  }

/// <summary>
/// world Pos で Z の座標を指定した値にする
/// </summary>
    public static Vector3 SetPosZ(this Transform transform, float z)
  {
    Vector3 pos = transform.position;
    pos.z = z;
    transform.position = pos;
    return pos;
  }
}
