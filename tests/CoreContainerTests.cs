/*
 * Tests check the Core vectors and matrices against small worked examples. Counting builds a
 * matrix in which each element shows its own row and column, so a changed value shows which view
 * wrote it. Row and the ToArrayForTest extension copy views into plain arrays, so Assert.Equal
 * compares values. The first test writes through several views of the same matrix in a fixed
 * order, and its assertions depend on that order, so changing one step changes the expected rows.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CenterSpace.NMath.Core;
using Xunit;

// The storage rules of the Core vectors and matrices that the factorizations rest on.
public class CoreContainerTests
{
    /// <summary>
    /// With 10 i + j, the tens digit gives the row and the units digit gives the column, while cols
    /// stays below 10; for example, Counting(3,3) is [0 1 2; 10 11 12; 20 21 22].
    /// </summary>
    static DoubleMatrix Counting(int rows, int cols)
    {
        // Element (i,j) = 10 i + j.
        var m = new DoubleMatrix(rows, cols);
        for (int i = 0; i < rows; i++)
            for (int j = 0; j < cols; j++)
                m[i, j] = 10 * i + j;
        return m;
    }

    [Fact]
    public void ViewsWriteThroughAndClonesDoNot()
    {
        DoubleMatrix m = Counting(3, 3);
        var copy = (DoubleMatrix)m.Clone();

        // Assigning to the row view changes m itself, so row 0 becomes [7 8 9].
        m.Row(0)[Slice.All] = new DoubleVector(new double[] { 7, 8, 9 });
        // Range(1, End) covers rows 1 and 2 of column 2, so m[1,2] and m[2,2] become -1.
        m.Col(2).Set(new Range(1, Position.End), -1);
        // Diagonal(-1) is the subdiagonal m[1,0], m[2,1], and both become 5.
        m.Diagonal(-1).Set(Slice.All, 5);
        // Element [0,1] of the block at rows 1..2, columns 0..1 is m[1,1], so 11 becomes 111.
        m[new Range(1, 2), new Range(0, 1)][0, 1] += 100;

        Assert.Equal(new double[] { 7, 8, 9 }, Row(m, 0));
        // Traced together, row 1 holds 5 from the subdiagonal, 111 and -1, and row 2 keeps 20 but
        // gets 5 and -1, while the clone still counts.
        Assert.Equal(new double[] { 5, 111, -1 }, Row(m, 1));
        Assert.Equal(new double[] { 20, 5, -1 }, Row(m, 2));
        Assert.Equal(new double[] { 0, 1, 2 }, Row(copy, 0));
        Assert.Equal(new double[] { 10, 11, 12 }, Row(copy, 1));

        // The clone is compact (ld = Rows), as LAPACK callers need.
        var block = (DoubleMatrix)m[new Range(1, 2), new Range(1, 2)].Clone();
        // The block [111 -1; 5 -1], laid out column by column with no gap, gives exactly these
        // four values.
        Assert.Equal(new double[] { 111, 5, -1, -1 }, block.DataBlock.Data);

        // A deepened view no longer writes into its matrix.
        DoubleMatrix view = m[Slice.All, new Range(0, 0)];
        // After DeepenThisCopy the view has its own storage, so the write below leaves m[0,0] at
        // the 7 set above.
        view.DeepenThisCopy();
        view[0, 0] = 42;
        Assert.Equal(7, m[0, 0]);

        DoubleVector v = new DoubleVector(new double[] { 1, 2, 3, 4 });
        var vc = (DoubleVector)v.Clone();
        // Scaling the view of elements 1..2 changes v in place, while the clone taken before it
        // keeps 2 and 3.
        v[new Range(1, 2)].Scale(10);
        Assert.Equal(new double[] { 1, 20, 30, 4 }, v.ToArrayForTest());
        Assert.Equal(new double[] { 1, 2, 3, 4 }, vc.ToArrayForTest());
    }

    [Fact]
    public void SlicesResolveRangesPositionsAndStrides()
    {
        var v = new DoubleVector(new double[] { 0, 1, 2, 3, 4, 5 });

        // The end of a Range is inclusive, so (1,3) yields three elements.
        Assert.Equal(new double[] { 1, 2, 3 }, v[new Range(1, 3)].ToArrayForTest());
        Assert.Equal(new double[] { 2, 3, 4, 5 }, v[new Range(2, Position.End)].ToArrayForTest());
        // A third argument is the stride, and a negative stride walks backward from the start, as
        // in (5,3,-1).
        Assert.Equal(new double[] { 0, 2, 4 }, v[new Range(0, 5, 2)].ToArrayForTest());
        Assert.Equal(new double[] { 5, 4, 3 }, v[new Range(5, 3, -1)].ToArrayForTest());
        Assert.Equal(new double[] { 5, 4, 3, 2, 1, 0 }, v[new Range(Position.End, Position.Start, -1)].ToArrayForTest());
        Assert.Equal(new double[] { 0 }, v[new Range(Position.Start, Position.Start)].ToArrayForTest());
        Assert.Equal(6, v[Slice.All].Length);
        // A cloned Slice.All still selects the whole vector.
        Assert.Equal(6, v[(Slice)Slice.All.Clone()].Length);
        Assert.Equal(new double[] { 1, 2 }, v[new Slice(1, 2)].ToArrayForTest());

        // Set(Position.Start, end, stride) on a Range keeps the end inclusive.
        var r = new Range(Position.Start, Position.Start);
        r.Set(Position.Start, 2, 1);
        Assert.Equal(new double[] { 0, 1, 2 }, v[r].ToArrayForTest());
        // and so does it on a Slice.
        var s = new Slice(0, 1);
        s.Set(Position.Start, 2, 1);
        Assert.Equal(new double[] { 0, 1, 2 }, v[s].ToArrayForTest());

        DoubleMatrix m = Counting(3, 4);
        // Counting(3,4) is [0 1 2 3; 10 11 12 13; 20 21 22 23], so rows 1 to the end of column 2
        // give 12 and 22, and row 2 at columns 1..3 with step 2 gives 21 and 23.
        Assert.Equal(new double[] { 12, 22 }, m[new Range(1, Position.End), 2].ToArrayForTest());
        Assert.Equal(new double[] { 21, 23 }, m[2, new Range(1, 3, 2)].ToArrayForTest());
        // Diagonal(1) starts at m[0,1] and Diagonal(-1) starts at m[1,0]; each stops at the edge
        // of the matrix, giving three and two elements.
        Assert.Equal(new double[] { 1, 12, 23 }, m.Diagonal(1).ToArrayForTest());
        Assert.Equal(new double[] { 10, 21 }, m.Diagonal(-1).ToArrayForTest());
    }

    [Fact]
    public void MismatchedSizesThrow()
    {
        var a = new DoubleVector(3);
        var b = new DoubleVector(4);
        // Each assertion pairs different sizes: 3 against 4 elements, 2 against 4, 2x2 against
        // 2x3, a 3x2 block against 3x1, and 2 against 3 complex elements.
        Assert.Throws<MismatchedSizeException>(() => a + b);
        Assert.Throws<MismatchedSizeException>(() => a[new Range(0, 1)] = b);
        Assert.Throws<MismatchedSizeException>(() => new DoubleMatrix(2, 2) - new DoubleMatrix(2, 3));
        Assert.Throws<MismatchedSizeException>(() => new DoubleMatrix(3, 3)[Slice.All, new Range(1, 2)] = new DoubleMatrix(3, 1));
        Assert.Throws<MismatchedSizeException>(() => new DoubleComplexVector(2)[Slice.All] = new DoubleComplexVector(3));
    }

    [Fact]
    public void VectorEqualityComparesValuesAndHandlesNull()
    {
        var a = new DoubleVector(new double[] { 1, 2 });
        DoubleVector none = null;
        // == compares element values, so two separately built vectors with equal values are equal.
        Assert.True(a == new DoubleVector(new double[] { 1, 2 }));
        Assert.True(a != new DoubleVector(new double[] { 1, 3 }));
        // The operator handles null on either side without throwing, and null compares equal to
        // null.
        Assert.False(a == none);
        Assert.True(none == null);
        // Resizing to a longer length keeps the existing elements and fills the new one with zero.
        Assert.Equal(new double[] { 1, 2, 0 }, a.Resize(3).ToArrayForTest());
    }

    [Fact]
    public void FloatComplexLUFactSurvivesSerialization()
    {
        // a = [2 i; 0 2] is built from its diagonal and its superdiagonal.
        var a = new FloatComplexMatrix(2, 2);
        a.Diagonal().Set(Slice.All, new FloatComplex(2f, 0f));
        a.Diagonal(1).Set(Slice.All, new FloatComplex(0f, 1f));
        var b = new FloatComplexVector(2);
        b.Set(Slice.All, 2f);
        var stream = new MemoryStream();
        // The factorization itself goes through BinaryFormatter, so the solve and the determinant
        // below come from the deserialized factors.
        new BinaryFormatter().Serialize(stream, new FloatComplexLUFact(a));
        stream.Position = 0;
        var lu = (FloatComplexLUFact)new BinaryFormatter().Deserialize(stream);

        // [2 i; 0 2] x = [2 2] gives x = [1 - 0.5i, 1], det 4.
        FloatComplexVector x = lu.Solve(b);
        Assert.Equal(1f, x[0].Real, 5);
        Assert.Equal(-0.5f, x[0].Imag, 5);
        Assert.Equal(1f, x[1].Real, 5);
        Assert.Equal(4f, lu.Determinant().Real, 5);
    }

    /// <summary>
    /// Copies row i into a plain array for value comparison.
    /// </summary>
    static double[] Row(DoubleMatrix m, int i)
    {
        return m.Row(i).ToArrayForTest();
    }
}
