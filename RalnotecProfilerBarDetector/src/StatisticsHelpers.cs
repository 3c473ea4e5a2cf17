/*
 * Small statistics over lists of doubles, used by the bar detector for range means and standard
 * deviations; Mean and Median return NaN for an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotec.Profiler
{ 
public static class StatisticsHelpers
{
    public static double Range( List<double> values )
    {
        return values.Max() - values.Min() ;
    }

    public static double Mean( List<double> values)
    { 
        double accumulator = 0;
        int count = 0 ;

        foreach (double item in values) { accumulator += item; count ++ ;}

        return count > 0 ? accumulator / count : Double.NaN  ;
    }


    public static double Median( List<double> values)
    {
        if (values.Count > 0 )
        {
            var sortedItemList = ( from x in values orderby x select x ).ToList<double>() ;        

            // For 4 items middleIndex is 1.5, so indices 1 and 2 are averaged; for 5 items it is
            // 2.0, so index 2 is used twice.
            var middleIndex = (sortedItemList.Count - 1)/2.0 ; // zero based, so get one less than average

            return (sortedItemList[(int)(middleIndex)] + sortedItemList[(int)(middleIndex + 0.5)])/2.0;
        }
        else
        {
           return Double.NaN;
        }

    }


    public static double StandardDeviation(List<double> values )
    {

        var accumulator = 0.0;
        var squaredAccumulator = 0.0;
        var deviation = 0.0;

        foreach (double item in values) 
        { 
               accumulator += item;
               squaredAccumulator += item*item;
        }
        // Sample standard deviation (divides by n − 1) from the running sum and sum of squares:
        // for 1, 2 and 3 it is sqrt((14 − 36/3)/2) = 1.
        deviation = Math.Sqrt( (squaredAccumulator - accumulator*accumulator/values.Count)*(1.0/(values.Count -1)) );

        return deviation;
    }


}
}
