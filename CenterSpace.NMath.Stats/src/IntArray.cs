/*
 * Static helpers for int arrays: building, filling, copying, merging, slicing, counting, summing,
 * shuffling and ranking, plus conversion between a list of bits and one int. An instance wraps one
 * array by reference and gives it content-based equality, a cached hash and lexicographic
 * ordering. Most helpers return new arrays. Replace, Reverse, Fill, the Shuffle overloads and the
 * sorting constructor change the caller's array in place. Unique, ReverseSelect and Rank go
 * through the library's Set type.
 */
using System;
using System.Collections;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Stats {
    internal class IntArray : IComparable {
        /// <summary>
        /// Cached hash, where -1 means not yet computed. GetHashCode fills it on the first call and
        /// returns the stored value on later calls without rereading the array.
        /// </summary>
        private int hashCode = -1;

        /// <summary>
        /// Stored by reference, not copied: both constructors assign the caller's array directly,
        /// and the sorting constructor sorts that same array.
        /// </summary>
        private int[] iArray;
        /// <summary>
        /// Returns the wrapped array instance itself, so writes through the result show in this
        /// wrapper.
        /// </summary>
        public static implicit operator int[](IntArray intArray) {
            return intArray.iArray;
        }

        /// <summary>
        /// Sums all row lengths first so the target is allocated once, then copies the rows end to
        /// end in order; for example, {{1,2},{},{3}} gives {1,2,3}.
        /// </summary>
        internal static int[] Merge(int[][] iArray) {
            int nT = 0;
            for (int i = 0; i < iArray.Length; i++) {
                nT += iArray[i].Length;
            }
            int[] target = new int[nT];

            int sIndex = 0;
            for (int i = 0; i < iArray.Length; i++) {
                Array.Copy(iArray[i], 0, target, sIndex, iArray[i].Length);
                sIndex += iArray[i].Length;
            }
            return target;
        }

        internal IntArray(int[] iArray) {
            this.iArray = iArray;
        }

        internal IntArray(int[] iArray, bool sort) {
            this.iArray = iArray;
            if (sort)
                Array.Sort(this.iArray);
        }

        /// <summary>
        /// Builds a new array one longer with i in the last slot; the input is left as it was.
        /// </summary>
        internal static int[] Append(int[] iArray, int i) {
            int len = iArray.Length;
            int[] result = new int[len + 1];
            Array.Copy(iArray, 0, result, 0, len);
            result[len] = i;
            return result;
        }

        /// <summary>
        /// An index outside 0..Length-1 returns the input array itself, not a copy. Otherwise the
        /// two copies take the parts before and after the index, so DropAt({5,6,7}, 1) gives {5,7}.
        /// </summary>
        internal static int[] DropAt(int[] iArray, int index) {
            int len = iArray.Length;
            if (index < 0 || index >= len) return iArray;
            int[] result = new int[len - 1];
            Array.Copy(iArray, 0, result, 0, index);
            Array.Copy(iArray, index + 1, result, index, len - 1 - index);
            return result;
        }

        /// <summary>
        /// Packs the array into bits with element 0 as the least significant bit; any nonzero
        /// element counts as 1. The loop runs from the end and shifts left each step, so for
        /// {1,0,1} r goes 1, 2, 5. Arrays of 32 or more elements are rejected.
        /// </summary>
        internal static int ToInt32(int[] iArray) {
            if (iArray.Length >= 32) throw new ArgumentException("Invalid int array - size larger than 32!");
            int r = 0;
            for (int i = iArray.Length - 1; i >= 0; i--) {
                r = r << 1;
                r = r + (iArray[i] == 0 ? 0 : 1);
            }
            return r;
        }

        /// <summary>
        /// Works in place on c, overwriting every element equal to aInt with bInt, and returns how
        /// many were overwritten.
        /// </summary>
        internal static int Replace(int[] c, int aInt, int bInt) {
            int count = 0;
            for (int i = 0; i < c.Length; i++) {
                if (c[i] == aInt) {
                    c[i] = bInt;
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Reverses ToInt32: element i is bit i of iValue, so ToArray(5, 3) gives {1,0,1}. Lengths
        /// above 32 are rejected.
        /// </summary>
        internal static int[] ToArray(int iValue, int length) {
            if (length > 32) throw new ArgumentException("Invalid int array - size larger than 32!");
            int[] result = new int[length];
            for (int i = 0; i < length; i++) {
                result[i] = (iValue >> i) & 1;
            }
            return result;
        }

        /// <summary>
        /// Reads from a copy, because writing into iArray while reading its mirror position would
        /// overwrite values not yet read.
        /// </summary>
        internal static void Reverse(int[] iArray) {
            int[] a = IntArray.Copy(iArray);
            for (int i = 0; i < iArray.Length; i++) {
                iArray[i] = a[iArray.Length - i - 1];
            }
        }

        /// <summary>
        /// Puts the linker after every element but the last, so {1,2,3} with "-" gives "1-2-3" and
        /// an empty array gives an empty string.
        /// </summary>
        internal static string ToString(int[] iArray, string linker) {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < iArray.Length - 1; i++) {
                sb.Append(iArray[i]);
                sb.Append(linker);
            }
            if (iArray.Length > 0)
                sb.Append(iArray[iArray.Length - 1]);
            return sb.ToString();
        }

        internal static string ToString(int[] iArray) {
            return ToString(iArray, ",");
        }

        override public int GetHashCode() {
            if (hashCode == -1) {
                hashCode = GetHashCode(iArray);
            }
            return hashCode;
        }

        /// <summary>
        /// Compares element by element; arrays of different lengths are never equal.
        /// </summary>
        internal static bool Equals(int[] array1, int[] array2) {
            if (array1.Length != array2.Length) return false;
            for (int i = 0; i < array1.Length; i++) {
                if (array1[i] != array2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the wrapped arrays by content, so two wrappers around distinct arrays with the
        /// same elements are equal.
        /// </summary>
        override public bool Equals(object obj) {
            IntArray intA = obj as IntArray;
            return Equals(iArray, intA.iArray);
        }

        override public string ToString() {
            return Functions.ToString((ICollection)iArray, ",");
        }

        /// <summary>
        /// Lexicographic order: the first differing element decides. If one array is a prefix of
        /// the other, the shorter one sorts first, so {1,2} comes before {1,2,0}.
        /// </summary>
        internal static int Compare(int[] array1, int[] array2) {
            int n = array1.Length;
            int m = array2.Length;
            int r = Math.Min(n, m);
            for (int i = 0; i < r; i++) {
                int c = array1[i].CompareTo(array2[i]);
                if (c != 0)
                    return c;
            }
            if (n > m)
                return 1;
            else if (n < m)
                return -1;
            return 0;
        }

        public int CompareTo(object obj) {
            IntArray anArray = obj as IntArray;
            return Compare(iArray, anArray.iArray);
        }

        /// <summary>
        /// Rolling hash h = h*37 + element with wrap-around, where an element equal to -1 is
        /// counted as 255. The result depends on element order.
        /// </summary>
        internal static int GetHashCode(int[] iArray) {
            int h = 0;
            for (int i = 0; i < iArray.Length; i++) {
                int tmp = iArray[i] == -1 ? 255 : iArray[i];
                h = (unchecked((h * 37) + tmp));
            }
            return h;
        }

        /// <summary>
        /// A new int array already holds zeros, so Fill is skipped when aInt is 0.
        /// </summary>
        internal static int[] New(int count, int aInt) {
            int[] result = new int[count];
            if (aInt == 0) return result;
            IntArray.Fill(result, aInt);
            return result;
        }

        /// <summary>
        /// Builds xCount separate rows, each yCount long and set to aInt.
        /// </summary>
        internal static int[][] New(int xCount, int yCount, int aInt) {
            int[][] result = new int[xCount][];
            for (int i = 0; i < result.Length; i++) {
                result[i] = New(yCount, aInt);
            }
            return result;
        }

        internal static int[,] NewMatrix(int xCount, int yCount, int aInt) {
            int[,] result = new int[xCount, yCount];
            for (int i = 0; i < xCount; i++) {
                for (int j = 0; j < yCount; j++) {
                    result[i, j] = aInt;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads Count items from the collection's enumerator in order and converts each with
        /// Convert.ToInt32.
        /// </summary>
        internal static int[] Convert(ICollection iArray) {
            int[] result = new int[iArray.Count];
            IEnumerator ie = iArray.GetEnumerator();
            for (int i = 0; i < result.Length; i++) {
                ie.MoveNext();
                result[i] = System.Convert.ToInt32(ie.Current);
            }
            return result;
        }

        /// <summary>
        /// Sets length elements starting at from; the range has to lie inside the array, or the
        /// indexer throws.
        /// </summary>
        internal static void Fill(int[] iArray, int from, int length, int aInt) {
            for (int i = from; i < from + length; i++) {
                iArray[i] = aInt;
            }
        }

        internal static void Fill(int[] iArray, int aInt) {
            IntArray.Fill(iArray, 0, iArray.Length, aInt);
        }

        internal static int[] Copy(int[] iArray) {
            if (iArray == null) return null;
            int[] result = new int[iArray.Length];
            Array.Copy(iArray, result, iArray.Length);
            return result;
        }

        /// <summary>
        /// Array.Copy treats a rectangular array as one row-major run of Length elements, so a
        /// single call fills a new matrix of the same shape.
        /// </summary>
        internal static int[,] Copy(int[,] iMatrix) {
            if (iMatrix == null) return null;
            int x = iMatrix.GetLength(0);
            int y = iMatrix.GetLength(1);
            int[,] result = new int[x, y];
            Array.Copy(iMatrix, result, iMatrix.Length);
            return result;
        }

        /// <summary>
        /// Counts the elements for which the predicate object's Predicate method returns true.
        /// </summary>
        internal static int CountIf(int[] iArray, FOiTob predicate) {
            int count = 0;
            for (int i = 0; i < iArray.Length; i++) {
                if (predicate.Predicate(iArray[i]))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Also returns, through indices, the positions of the matching elements as collected by an
        /// IndexSet sized to the array; the return value is how many there are.
        /// </summary>
        internal static int CountIf(int[] iArray, FOiTob fo, out int[] indices) {
            IndexSet indexSet = new IndexSet(iArray.Length);
            for (int j = 0; j < iArray.Length; j++) {
                if (fo.Predicate(iArray[j]))
                    indexSet.Add(j);
            }
            indices = indexSet.ToArray();
            return indices.Length;
        }

        internal static int[] Index(int length) {
            return IntArray.Index(0, length);
        }

        /// <summary>
        /// Consecutive values from startIndex, so Index(3, 4) gives {3,4,5,6}.
        /// </summary>
        internal static int[] Index(int startIndex, int length) {
            int[] result = new int[length];
            for (int i = 0; i < length; i++) {
                result[i] = i + startIndex;
            }
            return result;
        }

        /// <summary>
        /// Element i is startIndex + i*stepSize, so Index(1, 3, 2) gives {1,3,5}.
        /// </summary>
        internal static int[] Index(int startIndex, int length, int stepSize) {
            int[] result = new int[length];
            for (int i = 0; i < length; i++) {
                result[i] = i * stepSize + startIndex;
            }
            return result;
        }

        /// <summary>
        /// Uses the collection's own CopyTo into an int array, so its items have to be ints.
        /// </summary>
        internal static int[] ToArray(ICollection c) {
            int[] result = new int[c.Count];
            c.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Each value is cast to int, which truncates toward zero: 2.7 gives 2 and -2.7 gives -2.
        /// </summary>
        internal static int[] ToArray(double[] dArray) {
            int[] result = new int[dArray.Length];
            for (int i = 0; i < dArray.Length; i++) {
                result[i] = (int)dArray[i];
            }
            return result;
        }

        /// <summary>
        /// Takes the iArray elements at the subset's indices, in the subset's order.
        /// </summary>
        internal static int[] SubArray(int[] iArray, Subset subset) {
            int[] result = new int[subset.Length];
            int[] indices = subset.Indices;
            for (int i = 0; i < indices.Length; i++) {
                result[i] = iArray[indices[i]];
            }
            return result;
        }

        internal static int[] Merge(int[] i1, int[] i2) {
            int[] result = new int[i1.Length + i2.Length];
            Array.Copy(i1, 0, result, 0, i1.Length);
            Array.Copy(i2, 0, result, i1.Length, i2.Length);
            return result;
        }

        /// <summary>
        /// This overload and the next create a new RandGenMTwist when the caller passes none.
        /// </summary>
        internal static void Shuffle(int[] iArray) {
            Shuffle(iArray, new RandGenMTwist());
        }

        internal static void Shuffle(int[] iArray, int preserveNo) {
            Shuffle(iArray, preserveNo, new RandGenMTwist());
        }

        internal static void Shuffle(int[] iArray, RandGenMTwist rand) {
            for (int n1 = 0; n1 < iArray.Length; n1++) {
                // Each position swaps with one drawn from rand.Next(n1, Length), so positions
                // already filled are not revisited.
                int n2 = rand.Next(n1, iArray.Length);
                int tmp1 = iArray[n1];
                int tmp2 = iArray[n2];
                iArray[n1] = tmp2;
                iArray[n2] = tmp1;
            }
        }

        /// <summary>
        /// Shuffles blocks of preserveNo consecutive elements as units and keeps the order inside
        /// each block. Block n1 and block n2 are swapped through the temporary s. With Length 7 and
        /// preserveNo 3, n is 2, so two blocks move and the last element stays in place.
        /// </summary>
        internal static void Shuffle(int[] iArray, int preserveNo, RandGenMTwist rand) {
            int n = iArray.Length / preserveNo;
            for (int n1 = 0; n1 < n; n1++) {
                int n2 = rand.Next(n1, n);
                int[] s = new int[preserveNo];
                Array.Copy(iArray, n1 * preserveNo, s, 0, preserveNo);
                Array.Copy(iArray, n2 * preserveNo, iArray, n1 * preserveNo, preserveNo);
                Array.Copy(s, 0, iArray, n2 * preserveNo, preserveNo);
            }
        }

        /// <summary>
        /// True only when a sorted copy reads exactly 0,1,...,n-1, so duplicates, gaps or negative
        /// values fail. The input is not reordered, and an empty array passes.
        /// </summary>
        internal static bool IsPermutation(int[] iArray) {
            int[] t = IntArray.Copy(iArray);
            Array.Sort(t);
            for (int i = 0; i < t.Length; i++) {
                if (t[i] != i) return false;
            }
            return true;
        }

        internal static int MinValue(int[] iArray) {
            return iArray[IntArray.MinIndex(iArray)];
        }

        /// <summary>
        /// Returns the first index holding the smallest value; for an empty array the loop never
        /// runs and 0 is returned.
        /// </summary>
        internal static int MinIndex(int[] iArray) {
            int minElement = int.MaxValue;
            int minIndex = 0;
            for (int i = 0; i < iArray.Length; i++) {
                if (iArray[i] < minElement) {
                    minElement = iArray[i];
                    minIndex = i;
                }
            }
            return minIndex;
        }


        internal static int MaxValue(int[] iArray) {
            return iArray[IntArray.MaxIndex(iArray)];
        }

        /// <summary>
        /// Returns the first index holding the largest value, or 0 for an empty array.
        /// </summary>
        internal static int MaxIndex(int[] iArray) {
            int maxElement = int.MinValue;
            int maxIndex = 0;
            for (int i = 0; i < iArray.Length; i++) {
                if (iArray[i] > maxElement) {
                    maxElement = iArray[i];
                    maxIndex = i;
                }
            }
            return maxIndex;
        }

        internal static int Sum(int[] iArray) {
            int sum = 0;
            for (int i = 0; i < iArray.Length; i++) {
                sum += iArray[i];
            }
            return sum;
        }

        internal static int Sum(int[,] iMatrix) {
            int sum = 0;
            for (int i = 0; i < iMatrix.GetLength(0); i++) {
                for (int j = 0; j < iMatrix.GetLength(1); j++) {
                    sum += iMatrix[i, j];
                }
            }
            return sum;
        }

        /// <summary>
        /// Without a predicate this adds every element, the same as Sum.
        /// </summary>
        internal static int SumIf(int[] iArray) {
            int sum = 0;
            for (int i = 0; i < iArray.Length; i++) {
                sum += iArray[i];
            }
            return sum;
        }

        /// <summary>
        /// Adds only the elements for which the predicate returns true.
        /// </summary>
        internal static int SumIf(int[] iArray, FOiTob predicate) {
            int sum = 0;
            for (int i = 0; i < iArray.Length; i++) {
                if (predicate.Predicate(iArray[i]))
                    sum += iArray[i];
            }
            return sum;
        }

        /// <summary>
        /// Returns the keys of a SortedSet-type Set built from the array.
        /// </summary>
        internal static int[] Unique(int[] iArray) {
            Set set = new Set((ICollection)iArray, SetType.SortedSet);
            return ToArray(set.Keys);
        }

        /// <summary>
        /// Returns the keys left after taking the selected Set from the total Set. The next
        /// overload uses 0..totalNumber-1 as the total.
        /// </summary>
        internal static int[] ReverseSelect(int[] total, int[] selected) {
            Set totalSet = new Set((ICollection)total, SetType.SortedSet);
            Set selectedSet = new Set((ICollection)selected, SetType.SortedSet);
            return ToArray(Set.Difference(totalSet, selectedSet).Keys);
        }

        internal static int[] ReverseSelect(int totalNumber, int[] selected) {
            Set totalSet = new Set((ICollection)Index(totalNumber), SetType.SortedSet);
            Set selectedSet = new Set((ICollection)selected, SetType.SortedSet);
            return ToArray(Set.Difference(totalSet, selectedSet).Keys);
        }

        /// <summary>
        /// Gives each item its 0-based position in sorted order, with equal items ranked by their
        /// order in aList. The first loop reads each value of the sorted list as a count for its
        /// key and turns these counts into starting ranks. The second loop hands out a key's rank
        /// and advances it for the next equal item. For {30,10,30}, counts {10:1, 30:2} become
        /// starts {10:0, 30:1}, giving {1,0,2}. With reverse, each rank r becomes Count-1-r, giving
        /// {1,2,0}.
        /// </summary>
        internal static int[] Rank(IList aList, bool reverse) {
            Set set = new Set((ICollection)aList, SetType.SortedMultiSet);
            System.Collections.SortedList sl = set.ToSortedList();
            int cumSum = 0;
            for (int i = 0; i < sl.Count; i++) {
                int tmp = cumSum;
                cumSum += ((Integer)sl.GetByIndex(i)).IntValue;
                sl.SetByIndex(i, tmp);
            }
            int[] result = new int[aList.Count];
            for (int i = 0; i < aList.Count; i++) {
                object o = aList[i];
                int temp = (int)sl[o];
                result[i] = temp;
                sl[o] = temp + 1;
            }

            if (reverse) {
                for (int i = 0; i < aList.Count; i++) {
                    result[i] = aList.Count - result[i] - 1;
                }
            }

            return result;
        }
    }
}
