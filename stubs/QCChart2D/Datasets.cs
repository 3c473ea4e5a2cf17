// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: the datasets.
using System.Collections.Generic;
using System.Linq;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// A named set of x values with y values. Dimension 0 means x, dimension 1 means y.
    /// </summary>
    public abstract class ChartDataset : ChartObj
    {
        internal string Name;

        protected ChartDataset(string name)
        {
            Name = name;
        }

        /// <summary>All values of one dimension (0 x, 1 y).</summary>
        internal abstract IEnumerable<double> Values(int dimension);

        /// <summary>The smallest value of dimension 0 (x) or 1 (y); 0 for an empty dataset.</summary>
        public double GetDatasetMin(int dimension)
        {
            return Values(dimension).Where(v => !double.IsNaN(v)).DefaultIfEmpty(0.0).Min();
        }

        /// <summary>The largest value of dimension 0 (x) or 1 (y); 0 for an empty dataset.</summary>
        public double GetDatasetMax(int dimension)
        {
            return Values(dimension).Where(v => !double.IsNaN(v)).DefaultIfEmpty(0.0).Max();
        }
    }

    /// <summary>
    /// One y value for each x value.
    /// </summary>
    public class SimpleDataset : ChartDataset
    {
        internal readonly List<double> X = new List<double>();
        internal readonly List<double> Y = new List<double>();

        public SimpleDataset()
            : base("")
        {
        }

        public SimpleDataset(string name, double[] x, double[] y)
            : base(name)
        {
            int count = System.Math.Min(x.Length, y.Length);
            for (int i = 0; i < count; i++)
            {
                X.Add(x[i]);
                Y.Add(y[i]);
            }
        }

        public void AddDataPoint(double x, double y)
        {
            X.Add(x);
            Y.Add(y);
        }

        internal int Count
        {
            get { return X.Count; }
        }

        internal override IEnumerable<double> Values(int dimension)
        {
            return dimension == 0 ? X : Y;
        }
    }

    /// <summary>
    /// Several y values (a group) for each x value: y[group, i] belongs to x[i].
    /// </summary>
    public class GroupDataset : ChartDataset
    {
        internal readonly double[] X;
        internal readonly double[,] Y;

        public GroupDataset(string name, double[] x, double[,] y)
            : base(name)
        {
            X = (double[])x.Clone();
            Y = (double[,])y.Clone();
        }

        internal int Count
        {
            get { return System.Math.Min(X.Length, Y.GetLength(1)); }
        }

        internal int GroupCount
        {
            get { return Y.GetLength(0); }
        }

        internal override IEnumerable<double> Values(int dimension)
        {
            if (dimension == 0)
            {
                for (int i = 0; i < Count; i++)
                    yield return X[i];
            }
            else
            {
                for (int group = 0; group < GroupCount; group++)
                    for (int i = 0; i < Count; i++)
                        yield return Y[group, i];
            }
        }
    }
}
