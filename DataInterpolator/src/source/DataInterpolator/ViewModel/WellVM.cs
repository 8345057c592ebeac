using System;
using GalaSoft.MvvmLight;

using WaveletStudio.Common;
using DataInterpolator.Model;
using DataInterpolator.View;
using WaveletStudio.Functions;
using OxyPlot;
using OxyPlot.Annotations;

namespace DataInterpolator.ViewModel
{
    /// <summary>
    /// View model for one well. It takes its scalar settings and data sets from a Model.Well when
    /// constructed.
    /// </summary>
    public class WellVM : Common.ViewModel.WellBase
    {
        public WellVM(Model.Well well)
        {
            ID = well.ID;

            // Assigns backing fields rather than properties, so building the view model raises no
            // PropertyChanged events.
            _Title = well.Title;
            _TimeDatum = well.TimeDatum;
            _KB = well.KB;
            _SampleRate = well.SampleRate;
            _SeismicDatum = well.SeismicDatum;
            _SeismicVelocity = well.SeismicVelocity;

            // These four are set only here, so they stay tied to the data objects of the well
            // passed in.
            LogData = well.LogData;
            TopsData = well.Tops;
            OutputData = well.OutputData;
            IsoData = well.IsoData;
        }

        #region Properties

        /// <summary>
        /// Set only by the constructor, so a view model keeps the ID of the well it was built from.
        /// </summary>
        public Guid ID { get; private set; }

        /// <summary>
        /// The <see cref="TimeDatum" /> property's name.
        /// </summary>
        public const string TimeDatumPropertyName = "TimeDatum";

        private double _TimeDatum;
        /// <summary>
        /// Gets or sets the value of the time datum property.
        /// </summary>
        public double TimeDatum
        {
            get
            {
                return _TimeDatum;
            }

            set
            {
                // Exact double comparison, so any difference, even a rounding one, counts as a
                // change and raises PropertyChanged.
                if (_TimeDatum == value)
                {
                    return;
                }

                _TimeDatum = value;
                RaisePropertyChanged(TimeDatumPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="KB" /> property's name.
        /// </summary>
        public const string KBPropertyName = "KB";

        private double _KB;
        /// <summary>
        /// Gets or sets the value of the KB property.
        /// </summary>
        public double KB
        {
            get
            {
                return _KB;
            }

            set
            {
                if (_KB == value)
                {
                    return;
                }

                _KB = value;
                RaisePropertyChanged(KBPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SampleRate" /> property's name.
        /// </summary>
        public const string SampleRatePropertyName = "SampleRate";

        private double _SampleRate;
        /// <summary>
        /// Gets or sets the value of the sample rate property.
        /// </summary>
        public double SampleRate
        {
            get
            {
                return _SampleRate;
            }

            set
            {
                if (_SampleRate == value)
                {
                    return;
                }

                _SampleRate = value;
                RaisePropertyChanged(SampleRatePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SeismicDatum" /> property's name.
        /// </summary>
        public const string SeismicDatumPropertyName = "SeismicDatum";

        /// <summary>
        /// The NaN default never survives construction, because the constructor always overwrites
        /// it from the well.
        /// </summary>
        private double _SeismicDatum = double.NaN;
        /// <summary>
        /// Gets or sets the value of the seismic datum property.
        /// </summary>
        public double SeismicDatum
        {
            get
            {
                return _SeismicDatum;
            }

            set
            {
                // NaN never equals NaN, so assigning NaN while the value is already NaN still
                // raises PropertyChanged every time.
                if (_SeismicDatum == value)
                {
                    return;
                }

                _SeismicDatum = value;
                RaisePropertyChanged(SeismicDatumPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SeismicVelocity" /> property's name.
        /// </summary>
        public const string SeismicVelocityPropertyName = "SeismicVelocity";

        private double _SeismicVelocity = double.NaN;
        /// <summary>
        /// Gets or sets the value of the seismic velocity property.
        /// </summary>
        public double SeismicVelocity
        {
            get
            {
                return _SeismicVelocity;
            }

            set
            {
                // As with SeismicDatum, a repeated NaN passes this check and notifies again.
                if (_SeismicVelocity == value)
                {
                    return;
                }

                _SeismicVelocity = value;
                RaisePropertyChanged(SeismicVelocityPropertyName);
            }
        }

        public Well_LogData LogData { get; private set; }
        public Well_Tops TopsData { get; private set; }
        public Well_OutputData OutputData { get; private set; }
        public Well_IsoData IsoData { get; private set; }

        #endregion Properties
    }
}
