/*
 * Derives a permutation of indexes from a seed with a small linear congruential generator. It uses
 * that permutation to scramble byte arrays, char arrays and strings. With the same seed and
 * length, `randomSwapReverse` undoes `randomSwap`. Also holds a comparable index/value pair type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RandomSequence
{
    class RandomSequence
    {
        public class xkRandom
        {
            /// <summary>
            /// Advanced on every call, so the outputs depend on both the seed and how many numbers
            /// were drawn before.
            /// </summary>
            private UInt64 randSeed;
            public xkRandom(UInt64 seed = 0)
            {
                randSeed = seed;
            }
            public xkRandom(int seed = 0)
            {
                // A negative `int` converts to a very large `UInt64`, and the first multiplication
                // then wraps modulo 2^64.
                randSeed = (UInt64)seed;
            }
            /// <summary>
            /// Returns a value in `[0, maxValue)`. A `maxValue` of 0 makes the range 0, and the
            /// modulo then throws `DivideByZeroException`.
            /// </summary>
            public int Next(int maxValue = Int32.MaxValue)
            {
                UInt64 a = rand((UInt64)maxValue, 0);
                return (int)a;
            }
            private UInt64 rand(UInt64 maxValue = UInt64.MaxValue, UInt64 minValue = 0)
            {
                UInt64 a = 1121899819;
                UInt64 c = 1559595546;
                UInt64 m = 2147483647;
                // Example: from seed 0, `randSeed` becomes `1559595546`, and `Next(4)` returns
                // `1559595546 % 4 = 2`.
                randSeed = (randSeed * a + c) % m;// 线性同余発生器戦略
                UInt64 r = maxValue - minValue;
                return randSeed % r + minValue;
            }
        }

        /// <summary>
        /// 这么写效率不高
        /// </summary>
        public class clsSequence : IComparable<clsSequence>
        {
            public int index;
            public double sortValue;

            public clsSequence(int index, double sortValue)
            {
                this.index = index;
                this.sortValue = sortValue;
            }

            /// <summary>
            /// Never returns 0; equal sort values compare as 1 whichever side calls.
            /// </summary>
            public int CompareTo(clsSequence other)
            {
                if (this.sortValue < other.sortValue)
                {
                    return -1;
                }
                else return 1;
            }
        }

        /// <summary>
        /// Starts from `0..count-1` and swaps each position `i` with an index drawn from the
        /// generator. The result is always a permutation fixed by `seed` and `count`. A `count` of
        /// 0 returns an empty list without drawing.
        /// </summary>
        public static List<int> getRandomSequence(int seed, int count)
        {
            List<int> lstInt = new List<int>();

            for (int i = 0; i < count; i++)
            {
                lstInt.Add(i);
            }

            xkRandom xRand = new xkRandom(seed);

            for (int i = 0; i < lstInt.Count; i++)
            {
                int index = xRand.Next(lstInt.Count);

                int tmp = lstInt[i];

                lstInt[i] = lstInt[index];
                lstInt[index] = tmp;
            }

            return lstInt;
        }

        public static byte[] randomSwap(byte[] bs, int seed)
        {
            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            byte[] bsTarget = new byte[bs.Length];

            //快速的交换操作
            for (int i = 0; i < bs.Length; i++)
            {
                // Output position `i` takes the input at `sequence[i]`. For example, sequence
                // `[2,0,1]` turns "abc" into "cab".
                bsTarget[i] = bs[seuqence[i]];
            }

            return bsTarget;
        }

        public static byte[] randomSwapReverse(byte[] bs, int seed)
        {
            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            byte[] bsTarget = new byte[bs.Length];

            //快速的交换操作
            for (int i = 0; i < bs.Length; i++)
            {
                // Inverse of `randomSwap`: input `i` goes back to position `sequence[i]`, so "cab"
                // with `[2,0,1]` returns "abc".
                bsTarget[seuqence[i]] = bs[i];
            }

            return bsTarget;
        }

        public static char[] randomSwap(char[] bs, int seed)
        {
            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            char[] bsTarget = new char[bs.Length];

            //快速的交换操作
            for (int i = 0; i < bs.Length; i++)
            {
                bsTarget[i] = bs[seuqence[i]];
            }

            return bsTarget;
        }

        public static char[] randomSwapReverse(char[] bs, int seed)
        {
            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            char[] bsTarget = new char[bs.Length];

            //快速的交换操作
            for (int i = 0; i < bs.Length; i++)
            {
                bsTarget[seuqence[i]] = bs[i];
            }

            return bsTarget;
        }



        public static string randomSwap(string str, int seed)
        {
            char[] bs = str.ToCharArray();

            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            // Delegates to the char-array overload, so a string and its char array scramble
            // identically.
            return new String(randomSwap(bs, seed));
        }

        public static string randomSwapReverse(string str, int seed)
        {
            char[] bs = str.ToCharArray();

            List<int> seuqence = RandomSequence.getRandomSequence(seed, bs.Length);

            return new String(randomSwapReverse(bs, seed));
        }
    }
}
