/*
 * Adds an extension that checks at run time whether a component is a T.
 */
using UnityEngine;
namespace DG.Tweening
{
    public static class DOTweenAnimationExtensions
    {
        //运行时判定类型
        public static bool IsSameOrSubclassOf<T>(this Component t)
        {
            return t is T;
        }
    }
}
