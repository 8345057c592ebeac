using OxyPlot;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataInterpolator.ViewModel
{
	/// <summary>
	/// View-model exposing summary statistics of the iso values of visible wells, as three pairwise
	/// views over shared per-quantity stats.
	/// </summary>
	public class IsoPlotStatsVMO : GalaSoft.MvvmLight.ObservableObject
	{
    #region Internal Classes
    /// <summary>
    /// Descriptive statistics of one list of values, recomputed in place by Update.
    /// </summary>
    public class InternalStats
    {
      #region Properties
      public double Mean { get; set; }
      public double StdError { get; set; }
      public double Median { get; set; }
      public double Mode { get; set; }
      public double StdDev { get; set; }
      public double Variance { get; set; }
      public double Kurtosis { get; set; }
      public double Skewness { get; set; }
      public double Range { get; set; }
      public double Minimum { get; set; }
      public double Maximum { get; set; }
      public double Sum { get; set; }
      public int Count { get; set; }
      public double Norm { get; set; }
      #endregion

      #region Methods
      /// <summary>
      /// Overwrites every property from data. An empty list leaves all at zero except Minimum at
      /// double.MaxValue and Maximum at double.MinValue, the most negative double.
      /// </summary>
      public void Update(List<double> data)
      {
        Mean = 0;
        StdError = 0;
        Median = 0;
        Mode = 0;
        StdDev = 0;
        Variance = 0;
        Kurtosis = 0;
        Skewness = 0;
        Range = 0;
        Minimum = double.MaxValue;
        Maximum = double.MinValue;
        Sum = 0;
        Count = data.Count;
        Norm = 0;

        if (Count == 0) 
          return;
        
        // Mean
        double n = Count;
		    // sortRange is a deferred query: First, Last and each ElementAt sort data again, so
		    // data must not change until Update returns.
		    IOrderedEnumerable<double> sortRange = data.OrderByDescending(g => g);
        for (int i = 0; i < data.Count; i++)
        {
          Sum += data[i];
          Norm += (data[i] * data[i]);
        }
        Maximum = sortRange.First();
        Minimum = sortRange.Last();
        Range = Maximum - Minimum;
        Mean = Sum / n;
        // Euclidean length of the data as a vector, e.g. {3, 4} gives 5.
        Norm = Math.Sqrt(Norm);

        // StdDeviation, Variance, Skewness, and Kurtosis
        for (int i = 0; i < data.Count; i++)
        {
          double diff = data[i] - Mean;
          double diff2 = diff * diff;
          Variance += diff2;
          Skewness += diff2 * diff;
          Kurtosis += diff2 * diff2;
        }
        // Sample variance with n - 1; a single value clamps the divisor to 1 and gives 0. Example
        // {2, 4, 6}: mean 4, squared deviations 4 + 0 + 4 = 8, variance 8 / 2 = 4, StdDev 2,
        // StdError 2 / sqrt(3) ≈ 1.1547.
        Variance /= Math.Max(n - 1, 1);
        StdDev = Math.Sqrt(Variance);
        StdError = StdDev / Math.Sqrt(n);
        // Adjusted sample skewness and excess kurtosis need at least 3 and 4 values; below that
        // they are reported as 0.
        Skewness = n < 3 ? 0 : n / (StdDev * StdDev * StdDev * (n - 1) * (n - 2)) * Skewness;
        Kurtosis = n < 4 ? 0 : (n * (n + 1)) / (Math.Pow(StdDev, 4) * (n - 1) * (n - 2) * (n - 3)) * Kurtosis - (3 * (n - 1) * (n - 1)) / ((n - 2) * (n - 3));

        // Median
        int m = Count / 2;
        if (Count % 2 > 0)
          Median = sortRange.ElementAt(m);
        else
          Median = (sortRange.ElementAt(m - 1) + sortRange.ElementAt(m)) / 2;

        // Mode
        Mode = data.GroupBy(v => v).OrderByDescending(g => g.Count()).First().Key;
      }
      #endregion
    }
    #endregion

    #region Instantiation
    public IsoPlotStatsVMO()
    {
      // Field initializers run before this body, so the shared stats exist here. Each twin reads
      // the same instances that Update refills, left as X and right as Y.
      TimePach = new TwinStatsVMO(_IsoTime, _IsoPach);
      TimeVel = new TwinStatsVMO(_IsoTime, _IsoVel);
      PachVel = new TwinStatsVMO(_IsoPach, _IsoVel);
    }
    #endregion

    #region Fields
    private InternalStats _IsoPach = new InternalStats();
    private InternalStats _IsoTime = new InternalStats();
    private InternalStats _IsoVel = new InternalStats();
    #endregion

    #region Properties
    /// <summary>
    /// Read-only view pairing two stats as "[X, Y]" strings in G8 format. It reads the stats it was
    /// given on each get, so bindings only see new values after RaiseAllPropertiesChanged.
    /// </summary>
    public class TwinStatsVMO : GalaSoft.MvvmLight.ObservableObject
    {
      #region Fields
      private InternalStats _Left;
      private InternalStats _Right;
      #endregion

      #region Instantiation
      public TwinStatsVMO(InternalStats left, InternalStats right)
      {
        _Left = left;
        _Right = right;
      }
      #endregion

      #region Properties
      /// <summary>
      /// Arithmatic mean, well-known average.
      /// </summary>
      [DisplayName("Mean")]
      [Description("The mean of the data set in the [X, Y] format")]
      public string Mean
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Mean, _Right.Mean); }
      }

      /// <summary>
      /// Standard deviation of the sample mean, adjusted by sample size. (StDev / sqrt(sampleSize))
      /// </summary>
      [DisplayName("Standard Error")]
      [Description("The StdError of the data set in the [X, Y] format")]
      public string StdError
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.StdError, _Right.StdError); }
      }

      /// <summary>
      /// Middle value when all the sample is sorted, numerically. If sampleSize is even then it results in the
      /// average of the two middle values.
      /// </summary>
      [DisplayName("Median")]
      [Description("The Median of the data set in the [X, Y] format")]
      public string Median
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Median, _Right.Median); }
      }

      /// <summary>
      /// Most common value in the sample, end of the curve with highest y-value.
      /// </summary>
      [DisplayName("Mode")]
      [Description("The Mode of the data set in the [X, Y] format")]
      public string Mode
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Mode, _Right.Mode); }
      }

      /// <summary>
      /// Standard deviation is a measure of how much each value of the series varies from the mean value.
      /// The (n - 1) method is used.
      /// </summary>
      [DisplayName("Standard Deviation")]
      [Description("The StdDev of the data set in the [X, Y] format")]
      public string StdDev
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.StdDev, _Right.StdDev); }
      }

      /// <summary>
      /// StdDev squared (n - 1) method.
      /// </summary>
      [DisplayName("Variance")]
      [Description("The Variance of the data set in the [X, Y] format")]
      public string Variance
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Variance, _Right.Variance); }
      }

      /// <summary>
      /// Kurtosis is a measure of how flat/pointy a distribution is
      /// </summary>
      [DisplayName("Kurtosis")]
      [Description("The Kurtosis of the data set in the [X, Y] format")]
      public string Kurtosis
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Kurtosis, _Right.Kurtosis); }
      }

      /// <summary>
      /// Measure of symmetry of the data.
      /// </summary>
      [DisplayName("Skewness")]
      [Description("The Skewness of the data set in the [X, Y] format")]
      public string Skewness
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Skewness, _Right.Skewness); }
      }

      /// <summary>
      /// Difference between maximum and minimum of sample data.
      /// </summary>
      [DisplayName("Range")]
      [Description("The Range of the data set in the [X, Y] format")]
      public string Range
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Range, _Right.Range); }
      }

      /// <summary>
      /// Minimum value of all the sample points.
      /// </summary>
      [DisplayName("Minimum")]
      [Description("The Minimum of the data set in the [X, Y] format")]
      public string Minimum
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Minimum, _Right.Minimum); }
      }

      /// <summary>
      /// Maximum value of all the sample points.
      /// </summary>
      [DisplayName("Maximum")]
      [Description("The Maximum of the data set in the [X, Y] format")]
      public string Maximum
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Maximum, _Right.Maximum); }
      }

      /// <summary>
      /// Sum of all the sample points.
      /// </summary>
      [DisplayName("Sum")]
      [Description("The Sum of the data set in the [X, Y] format")]
      public string Sum
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Sum, _Right.Sum); }
      }

      /// <summary>
      /// All sample points.
      /// </summary>
      [DisplayName("Count")]
      [Description("The Count of the data set in the [X, Y] format")]
      public string Count
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Count, _Right.Count); }
      }

      /// <summary>
      /// Length of the vector constructed by the sample.
      /// </summary>
      [DisplayName("Norm")]
      [Description("The Norm of the data set in the [X, Y] format")]
      public string Norm
      {
        get { return string.Format("[{0:G8}, {1:G8}]", _Left.Norm, _Right.Norm); }
      }
      #endregion

      /// <summary>
      /// A null property name tells bindings that every property changed.
      /// </summary>
      public void RaiseAllPropertiesChanged()
      {
        RaisePropertyChanged(null);
      }
    }

    public TwinStatsVMO TimePach { get; private set; }

    public TwinStatsVMO TimeVel { get; private set; }

    public TwinStatsVMO PachVel { get; private set; }
    #endregion

    #region Methods
    /// <summary>
    /// Only visible wells count, so the three lists always have the same length. Notifications
    /// follow all three refills because each twin reads two of the stats.
    /// </summary>
    public void Update(IList<WellVMO> wells)
    {
      List<double> isoPach = new List<double>();
      List<double> isoTime = new List<double>();
      List<double> isoVel = new List<double>();

      foreach (WellVMO w in wells)
      {
        if (w.Visible)
        {
          isoPach.Add(w.IsoData.IsoPach);
          isoTime.Add(w.IsoData.IsoTime);
          isoVel.Add(w.IsoData.IntervalVelocity);
        }
      }

      _IsoPach.Update(isoPach);
      _IsoTime.Update(isoTime);
      _IsoVel.Update(isoVel);

      TimePach.RaiseAllPropertiesChanged();
      TimeVel.RaiseAllPropertiesChanged();
      PachVel.RaiseAllPropertiesChanged();
    }
    #endregion
  }
}
