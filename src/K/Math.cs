/*
 * Small numeric helpers: a mutable integer point, a step toward a target at a fixed rate, and
 * helpers built on Unity's Random.
 */
using UnityEngine;

namespace K
{
    public static class Math
    {
        public class CPoint2D
        {
            public int x;
            public int y;

            public CPoint2D(int inX, int inY)
            {
                x = inX;
                y = inY;
            }

            public CPoint2D(int inVal = 0)
            {
                x = inVal;
                y = inVal;
            }
        }

        public static float SpeedLerp(float inFrom, float inTo, float inSpeed, float inTimeDelta)
        {
            // Moves at most inSpeed * inTimeDelta toward inTo and snaps onto it once it is within
            // that step: from 0 to 10 at speed 4 with delta 0.5 gives 2.
            float diff = inTo - inFrom;
            float maxStep = inSpeed * inTimeDelta;
            if (Mathf.Abs(diff) < maxStep)
            {
                return inTo;
            }
            else
            {
                return inFrom + maxStep * Mathf.Sign(diff);
            }
        }

        public static void Shuffle<T>(System.Collections.Generic.List<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                // The int Range excludes its upper bound, so k covers 0..n, the unshuffled part
                // with n itself included.
                int k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static bool Chance(float inVal = 0.5f)
        {
            // The float Range includes both ends, so an inVal of 1 always succeeds.
            return (UnityEngine.Random.Range(0.0f, 1.0f) <= inVal);
        }

        public static int[] MultiRandomRangeNoRepeat(int inMin, int inMax, int inCount)
        {
            // inMax is exclusive, so (0, 5, 3) picks three distinct values from 0 to 4; null means
            // fewer than inCount values exist.
            if (inMin > inMax || (inMax - inMin) < inCount)
            {
                return null;
            }

            int[] ret = new int[inCount];

            //generate a list of all possible values
            System.Collections.Generic.List<int> allVals = new System.Collections.Generic.List<int>();
            for (int i = inMin; i < inMax; ++i)
            {
                allVals.Add(i);
            }

            while (inCount > 0)
            {
                //select a random val from the remaining allVals list
                int idx = UnityEngine.Random.Range(0, allVals.Count);
                // Slots are filled from the last index down.
                ret[inCount - 1] = allVals[idx];
                //and remove it
                allVals.RemoveAt(idx);
                --inCount;
            }

            return ret;
        }

        public static bool ArrayContains<T>(T[] inArray, T inValue) where T : System.IComparable
        {
            for (int i = 0; i < inArray.Length; ++i)
            {
                // Matches by CompareTo returning 0, not by Equals.
                if (inArray[i].CompareTo(inValue) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
