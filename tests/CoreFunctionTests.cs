/*
 * Checks NMath core numerics against values worked out by hand: polynomial arithmetic and
 * calculus, linear and clamped cubic splines with their knot checks, slice indexing, numeric
 * integration and differentiation, seeded random generators, and BLAS-backed matrix products. Each
 * test writes its vectors inline through V and compares results to a stated number of decimal
 * places. The tests share no state and can run in any order.
 */
using System;
using CenterSpace.NMath.Core;
using Xunit;

namespace Tests
{
  public class CoreFunctionTests
  {
    /// <summary>
    /// Wraps a params list in a DoubleVector, so a vector can be written inline as V(0, 1, 2).
    /// </summary>
    static DoubleVector V( params double[] a ) => new DoubleVector( a );

    /// <summary>
    /// The length is compared first, so a polynomial with an extra high coefficient fails even when
    /// its leading entries match. Index i holds the coefficient of x^i, and each one is compared to
    /// 12 places.
    /// </summary>
    static void AssertCoefficients( Polynomial p, params double[] expected )
    {
      Assert.Equal( expected.Length, p.Coeff.Length );
      for ( int i = 0; i < expected.Length; i++ )
        Assert.Equal( expected[i], p.Coeff[i], 12 );
    }

    [Fact]
    public void Polynomial_EvaluatesDifferentiatesIntegratesMultipliesAndInterpolates()
    {
      // Coefficients run from the lowest power up: 2, then -3, then 4.
      var p = new Polynomial( V( 2, -3, 4 ) );            // 4x^2 - 3x + 2
      Assert.Equal( 12.0, p.Evaluate( 2.0 ), 12 );         // 16 - 6 + 2
      // The derivative of 2 - 3x + 4x^2 is -3 + 8x.
      AssertCoefficients( p.Derivative(), -3, 8 );
      Assert.Equal( 13.0, p.Differentiate( 2.0 ), 12 );    // PolynomialDifferentiator: 8*2 - 3
      // Integrating term by term with a zero constant gives 2x - 1.5x^2 + (4/3)x^3.
      AssertCoefficients( p.AntiDerivative(), 0, 2, -1.5, 4.0 / 3 );
      Assert.Equal( 28.5, p.Integrate( 0, 3 ), 12 );       // PolynomialIntegrator: 6 - 13.5 + 36

      // (1 + 2x)(3 - x + x^2) = 3 + 5x - x^2 + 2x^3
      AssertCoefficients( new Polynomial( V( 1, 2 ) ) * new Polynomial( V( 3, -1, 1 ) ), 3, 5, -1, 2 );
      // The scalar minus the polynomial negates every term and adds 5 to the constant: 5 - 2 = 3,
      // then 3, then -4.
      AssertCoefficients( 5 - p, 3, 3, -4 );                // 5 - (4x^2 - 3x + 2)

      // Through (0,1), (1,3), (2,7): 1 + x + x^2.
      AssertCoefficients( new Polynomial( V( 0, 1, 2 ), V( 1, 3, 7 ) ), 1, 1, 1 );
    }

    [Fact]
    public void Splines_InterpolateBetweenAndAtKnots()
    {
      // The knots are (0,0), (2,10) and (4,14); x = 3 lies halfway from 10 to 14, which gives 12.
      var linear = new LinearSpline( V( 0, 2, 4 ), V( 0, 10, 14 ) );
      Assert.Equal( 12.0, linear.Evaluate( 3.0 ), 12 );
      Assert.Equal( 10.0, linear.Evaluate( 2.0 ), 12 );
      Assert.Equal( 0.0, linear.Evaluate( -1.0 ), 12 );   // no extrapolation
      // Past the right knot the value holds at that knot's 14.
      Assert.Equal( 14.0, linear.Evaluate( 5.0 ), 12 );

      // The clamped spline through x^3 with the end slopes 0 and 27 is x^3 itself.
      var cubic = new ClampedCubicSpline( V( 0, 1, 2, 3 ), V( 0, 1, 8, 27 ), 0, 27 );
      // 0.5^3 = 0.125, 1.5^3 = 3.375 and 2.5^3 = 15.625, each checked to 10 places.
      Assert.Equal( 0.125, cubic.Evaluate( 0.5 ), 10 );
      Assert.Equal( 3.375, cubic.Evaluate( 1.5 ), 10 );
      Assert.Equal( 15.625, cubic.Evaluate( 2.5 ), 10 );
      Assert.Equal( 8.0, cubic.Evaluate( 2.0 ), 12 );
      // The clone has to carry the fitted spline, so it gives the same 3.375 as the original.
      Assert.Equal( 3.375, ( (ClampedCubicSpline) cubic.Clone() ).Evaluate( 1.5 ), 10 );
    }

    [Fact]
    public void ClampedCubicSpline_WithTwoOrThreeKnots_FallsBackToLineAndParabola()
    {
      // With two knots, x = 1.0 falls on the straight line from (0,0) to (2,4), which gives 2.
      var two = new ClampedCubicSpline( V( 0, 2 ), V( 0, 4 ), 1, 3 );
      Assert.Equal( 2.0, two.Evaluate( 1.0 ), 12 );
      Assert.Equal( 7.0, two.Evaluate( 3.0 ), 12 );       // 4 + 3*(3 - 2), the right end slope
      Assert.Equal( -1.0, two.Evaluate( -1.0 ), 12 );     // 0 + 1*(-1 - 0), the left end slope

      // The points lie on 1 + x + x^2. The expected 4.75 is that parabola's value, so the end
      // slopes of 0 and 0 do not shape this fit.
      var three = new ClampedCubicSpline( V( 0, 1, 2 ), V( 1, 3, 7 ), 0, 0 );
      Assert.Equal( 4.75, three.Evaluate( 1.5 ), 12 );    // 1 + 1.5 + 2.25
      Assert.Equal( 4.75, ( (ClampedCubicSpline) three.Clone() ).Evaluate( 1.5 ), 12 );
    }

    [Fact]
    public void TabulatedFunctions_RejectUnsortedTooFewOrMismatchedKnots()
    {
      // The x values must increase; here 2 is followed by 1.
      Assert.Throws<InvalidArgumentException>( () => new LinearSpline( V( 0, 2, 1 ), V( 0, 1, 2 ) ) );
      // A repeated x (1 and 1) is rejected, so the x values must increase strictly.
      Assert.Throws<InvalidArgumentException>( () => new LinearSpline( V( 0, 1, 1 ), V( 0, 1, 2 ) ) );
      // A single knot is too few.
      Assert.Throws<InvalidArgumentException>( () => new ClampedCubicSpline( V( 1 ), V( 1 ), 0, 0 ) );
      // Three x values are given against only two y values.
      Assert.Throws<InvalidArgumentException>( () => new LinearSpline( V( 0, 1, 2 ), V( 0, 1 ) ) );

      var spline = new LinearSpline( V( 0, 1, 2, 3 ), V( 0, 1, 2, 3 ) );
      // Setting x[1] to 2.5 would place it past x[2] = 2 and break the order.
      Assert.Throws<InvalidArgumentException>( () => spline.SetX( 1, 2.5 ) );
      // A block that runs to Position.End is checked against its real left neighbour, x[1] = 1.
      Assert.Throws<InvalidArgumentException>( () => spline.SetX( new Range( 2, Position.End ), V( 0.5, 4 ) ) );
      // After this the knots are 0, 1, 1.5 and 4.
      spline.SetX( new Range( 2, Position.End ), V( 1.5, 4 ) );
      Assert.Equal( 2.6, spline.Evaluate( 3.0 ), 12 );   // 2 + (3 - 1.5) / 2.5, between (1.5, 2) and (4, 3)
    }

    [Fact]
    public void Slice_FromEndDownToAnIndex_SelectsThroughThatIndex()
    {
      // Set replaces the slice built here. As the asserts show, it starts at the last index (4)
      // and steps by -1 down to index 1 inclusive, which picks 4 elements.
      var slice = new Slice( 0, 1 );
      slice.Set( Position.End, 1, -1 );
      DoubleVector picked = V( 10, 11, 12, 13, 14 )[slice];
      Assert.Equal( 4, picked.Length );
      Assert.Equal( new[] { 14.0, 13.0, 12.0, 11.0 }, new[] { picked[0], picked[1], picked[2], picked[3] } );
    }

    [Fact]
    public void Integration_DefaultRombergAndGaussKronrod_GiveKnownIntegrals()
    {
      // Reversing the bounds negates the integral. Equal bounds give exactly 0, which is checked
      // with no tolerance.
      var sin = new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( Math.Sin ) );
      Assert.Equal( 2.0, sin.Integrate( 0, Math.PI ), 9 );
      Assert.Equal( -2.0, sin.Integrate( Math.PI, 0 ), 9 );
      Assert.Equal( 0.0, sin.Integrate( 1, 1 ) );

      // Areas under the linear spline: 10 on [0, 2] and 24 on [2, 4].
      Assert.Equal( 34.0, new LinearSpline( V( 0, 2, 4 ), V( 0, 10, 14 ) ).Integrate( 0, 4 ), 9 );

      var exp = new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( Math.Exp ) );
      // Assigning Integrator replaces the default for every later Integrate call on this function.
      exp.Integrator = new GaussKronrod21Integrator();
      Assert.Equal( Math.E - 1, exp.Integrate( 0, 1 ), 12 );
      Assert.Equal( 1 - Math.E, exp.Integrate( 1, 0 ), 12 );
      Assert.Equal( 0.0, exp.Integrate( 2, 2 ) );

      // A polynomial's own integrator accepts only polynomials.
      Assert.Throws<InvalidArgumentException>( () => new PolynomialIntegrator().Integrate( sin, 0, 1 ) );
    }

    [Fact]
    public void Differentiation_RiddersAndTheFunctionsDefault()
    {
      // The derivative of x^3 is 3x^2: 12 at x = 2 and 27 at x = 3. Both are numeric estimates,
      // checked to 7 places.
      var cube = new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( x => x * x * x ) );
      Assert.Equal( 12.0, cube.Differentiate( 2.0 ), 7 );
      Assert.Equal( 27.0, cube.Derivative().Evaluate( 3.0 ), 7 );

      var sin = new OneVariableFunction( new NMathFunctions.DoubleUnaryFunction( Math.Sin ) );
      // ToleranceMet describes the last Differentiate call, so it is read after that call.
      var ridders = new RiddersDifferentiator();
      Assert.Equal( Math.Cos( 0.5 ), ridders.Differentiate( sin, 0.5 ), 9 );
      Assert.True( ridders.ToleranceMet );
    }

    [Fact]
    public void RandomGenerators_FromSeededMersenneTwister_HaveTheirMomentsAndRepeat()
    {
      const int seed = 20240611;
      // 50000 draws per generator keep the standard error of each mean small for the bound below.
      const int n = 50000;
      // generator factory, mean, variance
      var cases = new (Func<int, RandomNumberGenerator> make, double mean, double variance)[]
      {
        ( s => new RandGenMTwist( s ), 0.5, 1.0 / 12 ),
        ( s => new RandGenUniform( 2, 5, s ), 3.5, 0.75 ),
        ( s => new RandGenNormal( 1, 4, s ), 1, 4 ),
        ( s => new RandGenExponential( 2, s ), 0.5, 0.25 ),
        ( s => new RandGenGamma( 3, 2, s ), 6, 12 ),
        ( s => new RandGenPoisson( 4, s ), 4, 4 ),
        ( s => new RandGenPoisson( 20, s ), 20, 20 ),
        ( s => new RandGenBinomial( 40, 0.3, s ), 12, 8.4 ),
        ( s => new RandGenGeometric( 0.25, s ), 3, 12 ),          // failures before a success
        ( s => new RandGenPareto( 10, s ), 10.0 / 9, 10.0 / 648 ),
        ( s => new RandGenTriangular( 0, 3, 1, s ), 4.0 / 3, 7.0 / 18 ),
      };

      // Expected moments follow from the parameters. Binomial 40·0.3 = 12 with variance 12·0.7 =
      // 8.4. Geometric failures (1-p)/p = 3 with variance (1-p)/p^2 = 12. Pareto 10/9 with
      // variance 10/(81·8) = 10/648. Triangular (0+3+1)/3 with variance (0+9+1-3)/18 = 7/18.
      foreach ( var c in cases )
      {
        RandomNumberGenerator gen = c.make( seed );
        double sum = 0, sumSq = 0;
        for ( int i = 0; i < n; i++ )
        {
          double x = gen.NextDouble();
          sum += x;
          sumSq += x * x;
        }
        double mean = sum / n;
        // This is the unbiased sample variance, (Σx² - n·mean²)/(n - 1).
        double variance = ( sumSq - n * mean * mean ) / ( n - 1 );
        string name = gen.GetType().Name;
        // The mean must fall within 5 standard errors. For the plain engine that is
        // 5·√((1/12)/50000) ≈ 0.0065.
        Assert.True( Math.Abs( mean - c.mean ) < 5 * Math.Sqrt( c.variance / n ), name + " mean " + mean );
        // The variance must fall within 6% of the expected value.
        Assert.True( Math.Abs( variance - c.variance ) < 0.06 * c.variance, name + " variance " + variance );

        // The same seed must repeat every draw, and seed + 1 must differ in at least one of the
        // first 20 draws.
        RandomNumberGenerator same = c.make( seed ), other = c.make( seed + 1 );
        RandomNumberGenerator first = c.make( seed );
        bool differs = false;
        for ( int i = 0; i < 20; i++ )
        {
          double x = first.NextDouble();
          Assert.Equal( x, same.NextDouble() );
          differs |= x != other.NextDouble();
        }
        Assert.True( differs, name );

        // The clone, taken after 20 draws, continues from that point and matches the original draw
        // for draw.
        var copy = (RandomNumberGenerator) first.Clone();
        for ( int i = 0; i < 20; i++ )
          Assert.Equal( first.NextDouble(), copy.NextDouble() );
      }

      // The engine stays inside (0, 1); Reset(seed) restarts a generator's sequence, and a clone
      // continues it on its own.
      var engine = new RandGenMTwist( 1 );
      // Across 100000 draws the engine never returns 0 or 1.
      for ( int i = 0; i < 100000; i++ )
      {
        double u = engine.NextDouble();
        Assert.True( u > 0 && u < 1 );
      }
      var exponential = new RandGenExponential( 1.5, seed );
      double[] start = { exponential.Next(), exponential.Next(), exponential.Next() };
      // The clone is taken after three draws; the next draw from each must agree.
      var clone = (RandGenExponential) exponential.Clone();
      Assert.Equal( exponential.Next(), clone.Next() );
      // Reset returns true and restarts at the seed, so the next three draws repeat start even
      // though four draws came before.
      Assert.True( exponential.Reset( seed ) );
      Assert.Equal( start, new[] { exponential.Next(), exponential.Next(), exponential.Next() } );
    }

    [Fact]
    public void NMathFunctions_MatrixProductsThroughBlas_OnViews()
    {
      // Filling with 3i + j + 1 gives the rows 1 2 3 and 4 5 6.
      var A = new DoubleMatrix( 2, 3 );    // [1 2 3; 4 5 6]
      for ( int i = 0; i < 2; i++ )
        for ( int j = 0; j < 3; j++ )
          A[i, j] = 3 * i + j + 1;
      var x = V( 1, 0, -1 );
      // A·(1, 0, -1) = (1 - 3, 4 - 6) = (-2, -2).
      var Ax = NMathFunctions.Product( A, x );
      Assert.Equal( new[] { -2.0, -2.0 }, new[] { Ax[0], Ax[1] } );
      // Aᵀ·(1, 1) sums each column: 1+4, 2+5, 3+6.
      var Aty = NMathFunctions.TransposeProduct( A, V( 1, 1 ) );
      Assert.Equal( new[] { 5.0, 7.0, 9.0 }, new[] { Aty[0], Aty[1], Aty[2] } );
      var AAt = NMathFunctions.Product( A, A.Transpose() );   // [14 32; 32 77]
      Assert.Equal( new[] { 14.0, 32.0, 32.0, 77.0 }, new[] { AAt[0, 0], AAt[0, 1], AAt[1, 0], AAt[1, 1] } );
      // TransposeProduct(A, A) is AᵀA, a 3x3 result.
      var AtA = NMathFunctions.TransposeProduct( A, A );
      Assert.Equal( 45.0, AtA[2, 2] );                        // 3*3 + 6*6
      Assert.Equal( 27.0, AtA[0, 2] );                        // 1*3 + 4*6

      // Row views have a stride other than 1.
      Assert.Equal( 32.0, NMathFunctions.Dot( A.Row( 0 ), A.Row( 1 ) ) );
      // The dot product of the rows is 1·4 + 2·5 + 3·6 = 32. The product of a single vector
      // multiplies its elements: 4·5·6 = 120.
      Assert.Equal( 120.0, NMathFunctions.Product( A.Row( 1 ) ) );
      // The determinant of AAᵀ is 14·77 - 32² = 1078 - 1024 = 54.
      var inv = NMathFunctions.Inverse( AAt );                // 1/54 [77 -32; -32 14]
      Assert.Equal( 77.0 / 54, inv[0, 0], 12 );
      Assert.Equal( -32.0 / 54, inv[1, 0], 12 );
      // A 2x3 matrix times a length-2 vector throws instead of returning a result.
      Assert.Throws<MismatchedSizeException>( () => NMathFunctions.Product( A, V( 1, 2 ) ) );
    }
  }
}
