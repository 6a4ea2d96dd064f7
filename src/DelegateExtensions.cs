/*
 * Collects the entries of a delegate's invocation list whose target reports itself as the text
 * "null", and returns them as an array.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 委托拓展
/// </summary>
public static class DelegateExtensions
{
    /// <summary>
    /// 获取丢失情况的委托
    /// </summary>
    public static Delegate[] GetLostDelegateList(this Delegate self)
    {
        List<Delegate> lostList = new List<Delegate>();
        if (self != null)
        {
            Delegate[] delegates = self.GetInvocationList();
            foreach (var d in delegates)
            {
                // Static methods have no target and are skipped, and a null delegate yields an
                // empty array.
                if (d.Target != null && d.Target.ToString().Equals("null"))
                {
                    lostList.Add(d);
                }
            }
        }
        return lostList.ToArray();
    }
}
