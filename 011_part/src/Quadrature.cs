/// <summary>
/// Averages or integrates functions over intervals, splitting them at breakpoints and applying the
/// fixed rules from GaussRules to each piece. IntegrateRange and IntegrateEach sample an
/// IScalarFunction one point at a time through IntegrateInterval and EvaluateRule.
/// IntegratePiecewise instead lists every sample position for all intervals, evaluates them in one
/// IVectorTransform.Transform call, then folds the values back per interval. Both paths use the
/// three-point rule and expect breakpoints sorted ascending.
/// </summary>
public class Quadrature
 {
     /// <summary>
     /// Scales EvaluateRule's weighted mean by the width; a constant 2 over [1, 4] gives 2 × 3 = 6.
     /// </summary>
     private static double IntegrateInterval( IScalarFunction function, double start, double end, int order )
     {
         return EvaluateRule( function, start, end, order ) * (end-start);
     }

     /// <summary>
     /// Returns the weighted sum of samples at start + h × node, a mean not yet scaled by width; an
     /// order other than 3, 4, 5, 6 or 8 matches no case and yields 0.
     /// </summary>
     private static double EvaluateRule( IScalarFunction function, double start, double end, int order )
     {
         double h = end - start;
         double sum = 0.0;
             switch ( order )
             {
                 case 3:
                     sum += GaussRules.Gauss3Weights[0] * function.Evaluate( start + h * GaussRules.Gauss3Nodes[0] );
                     sum += GaussRules.Gauss3Weights[1] * function.Evaluate( start + h * GaussRules.Gauss3Nodes[1] );
                     sum += GaussRules.Gauss3Weights[2] * function.Evaluate( start + h * GaussRules.Gauss3Nodes[2] );
                     break;
                 case 4:
                     for( int i = 0; i < GaussRules.Gauss4Nodes.Length; i++ )
                     {
                         sum += GaussRules.Gauss4Weights[i] * function.Evaluate( start + h * GaussRules.Gauss4Nodes[i] );
                     }
                     break;
                 case 5:
                     for( int i = 0; i < GaussRules.Gauss5Nodes.Length; i++ )
                     {
                         sum += GaussRules.Gauss5Weights[i] * function.Evaluate( start + h * GaussRules.Gauss5Nodes[i] );
                     }
                     break;
                 case 6:
                     for( int i = 0; i < GaussRules.Gauss6Nodes.Length; i++ )
                     {
                         sum += GaussRules.Gauss6Weights[i] * function.Evaluate( start + h * GaussRules.Gauss6Nodes[i] );
                     }
                     break;
                 case 8:
                     for( int i = 0; i < GaussRules.Gauss8Nodes.Length; i++ )
                     {
                         sum += GaussRules.Gauss8Weights[i] * function.Evaluate( start + h * GaussRules.Gauss8Nodes[i] );
                     }
                     break;

             }

         return sum;
     }

     /// <summary>
     /// results[i] gets the average over [bounds[i], bounds[i+1]], so bounds needs at least
     /// results.Length + 1 entries.
     /// </summary>
     public static void IntegrateEach( IScalarFunction function, double[] breakpoints, double[] bounds, double[] results )
     {
         for ( int i = 0; i < results.Length; i++ )
             results[i] = IntegrateRange( function, breakpoints, bounds[i], bounds[i + 1] );
     }

     /// <summary>
     /// Returns the average over [start, end], splitting at each breakpoint strictly inside so no
     /// piece spans one; breakpoints must be non-empty, and start == end gives 0 / 0 = NaN.
     /// </summary>
     public static double IntegrateRange( IScalarFunction function, double[] breakpoints, double start, double end )
     {
         int gauss = 3;
         int i1 = -1;
         int i2 = -1;
         double sum = 0.0;

         if ( start >= breakpoints[breakpoints.Length - 1] || end <= breakpoints[0] )
         {
             return IntegrateInterval( function, start, end, gauss ) / ( end - start );
         }

         for ( int i = 0; i < breakpoints.Length; i++ )
             if ( breakpoints[i] > start )
             {
                 i1 = i;
                 break;
             }

         for ( int i = breakpoints.Length - 1; i >= 0; i-- )
             if ( breakpoints[i] < end )
             {
                 i2 = i;
                 break;
             }

         // i1 is the first breakpoint above start, i2 the last below end; i2 < i1 means none lies
         // inside, e.g. breakpoints {1, 3} and [1.5, 2.5] give i1 = 1, i2 = 0.
         if ( i2 < i1 )
             sum += IntegrateInterval( function, start, end, gauss );
         else
         {
             // With breakpoints {1, 2, 3} and [0.5, 2.5], i1 = 0 and i2 = 1 give the pieces [0.5,
             // 1], [2, 2.5] and, below, [1, 2].
             sum += IntegrateInterval( function, start, breakpoints[i1], gauss );
             sum += IntegrateInterval( function, breakpoints[i2], end, gauss );

             if ( i2 > i1 )
             {
                 for ( int i = i1; i < i2; i++ )
                     sum += IntegrateInterval( function, breakpoints[i], breakpoints[i + 1], gauss );
             }
         }

         return sum / ( end - start );
     }

     /// <summary>
     /// Adds to results[y] the integral over [bounds[y], bounds[y+1]], or the average when
     /// keepTotals is false; results needs bounds.Length - 1 entries and is not cleared first.
     /// </summary>
     private static void IntegratePiecewise( IVectorTransform transform, double[] breakpoints, double[] bounds, bool keepTotals, double[] results )
     {
         int i;
         int gauss = 3;
         double y_start = bounds[0];
         double y_end = bounds[bounds.Length - 1];
         int count = 0;
         int i1 = -1;
         int i2 = -1;
         // count totals the pieces, one per bounds interval plus one per breakpoint strictly
         // inside the span: bounds {0, 2, 4} and breakpoints {1, 3} give 2 + 1 - 0 + 1 = 4 pieces,
         // [0, 1], [1, 2], [2, 3], [3, 4].
         if ( y_start >= breakpoints[breakpoints.Length - 1] || y_end <= breakpoints[0] )
         {
             count = bounds.Length - 1;
         }
         else
         {
             for ( i = 0; i < breakpoints.Length; i++ )
                 if ( breakpoints[i] > y_start )
                 {
                     i1 = i;
                     break;
                 }

             for ( i = breakpoints.Length - 1; i >= 0; i-- )
                 if ( breakpoints[i] < y_end )
                 {
                     i2 = i;
                     break;
                 }

             if ( i2 < i1 )
                 count = 1;
             else
                 count = 2 + i2 - i1;

             count += bounds.Length - 2;    //number of intervals = points - 1;  minimum values array length==1!

         }
         // Three sample positions per piece; points[n] is the right end of piece n - 1, and
         // da_points[y] counts the pieces in bounds interval y.
         double[] t_specifiers = new double[count * gauss];
         int[] da_points = new int[bounds.Length - 1];
         double[] points = new double[count + 1];

         int spec_index = 0;
         points[0] = bounds[0];

         for ( int y = 0; y < bounds.Length - 1; y++ )
         {
             // One piece suffices when no breakpoint is left or the next one lies at or beyond
             // bounds[y + 1]; i1 is kept for later intervals.
             if ( i1 == -1 || i1 >= breakpoints.Length || bounds[y + 1] <= breakpoints[i1] )
             {
                 for ( i = 0; i < gauss; i++ )
                 {
                     t_specifiers[spec_index] = bounds[y] + GaussRules.Gauss3Nodes[i] * ( bounds[y + 1] - bounds[y] );
                     spec_index++;
                 }
                 points[spec_index / gauss] = bounds[y + 1];
                 da_points[y]++;
                 continue;
             }


             for ( i = 0; i < gauss; i++ )
             {
                 t_specifiers[spec_index] = bounds[y] + GaussRules.Gauss3Nodes[i] * ( breakpoints[i1] - bounds[y] );
                 spec_index++;
             }
             points[spec_index / gauss] = breakpoints[i1];
             da_points[y]++;


             // Adds breakpoint-to-breakpoint pieces while the next breakpoint lies strictly
             // inside; the i1++ at the end then moves past the last one used.
             for ( ; i1 + 1 < breakpoints.Length; i1++ )
             {
                 if ( breakpoints[i1 + 1] >= bounds[y + 1] )
                     break;

                 for ( i = 0; i < gauss; i++ )
                 {
                     t_specifiers[spec_index] = breakpoints[i1] + GaussRules.Gauss3Nodes[i] * ( breakpoints[i1 + 1] - breakpoints[i1] );
                     spec_index++;
                 }
                 points[spec_index / gauss] = breakpoints[i1 + 1];
                 da_points[y]++;
             }

             for ( i = 0; i < gauss; i++ )
             {
                 t_specifiers[spec_index] = breakpoints[i1] + GaussRules.Gauss3Nodes[i] * ( bounds[y + 1] - breakpoints[i1] );
                 spec_index++;
             }
             points[spec_index / gauss] = bounds[y + 1];
             da_points[y]++;

             i1++;
         }

         double[] values = transform.Transform( t_specifiers );
         spec_index = 0;

         for ( int y = 0; y < bounds.Length - 1; y++ )
         {
             for ( int da = 0; da < da_points[y]; da++ )
             {
                 double sum = 0;

                 for ( i = 0; i < gauss; i++ )
                 {
                     sum += GaussRules.Gauss3Weights[i] * values[spec_index];
                     spec_index++;
                 }

                 // spec_index / gauss is now the right end of the piece just summed and the index
                 // before it its left end, so this adds mean × width.
                 results[y] += sum * ( points[spec_index / gauss] - points[( spec_index - gauss ) / gauss] );
             }

             if ( keepTotals == false )
                 results[y] /= ( bounds[y + 1] - bounds[y] );
         }
     }



     public static void IntegratePiecewiseSum( IVectorTransform transform, double[] breakpoints, double[] bounds, double[] results )
     {
         IntegratePiecewise( transform, breakpoints, bounds, true, results );
     }

     public static void AveragePiecewise( IVectorTransform transform, double[] breakpoints, double[] bounds, double[] results )
     {
         IntegratePiecewise( transform, breakpoints, bounds, false, results );
     }
 }
