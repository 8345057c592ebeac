using DataInterpolator.Model;
using GalaSoft.MvvmLight;
using System;

namespace DataInterpolator.ViewModel {
    /// <summary>
    /// Holds the scalar values of a Well for display; setting them raises PropertyChanged on this
    /// object.
    /// </summary>
    public class WellVMO : Common.ViewModel.WellBase {
        /// <summary>
        /// The <see cref="TimeDatum" /> property's name.
        /// </summary>
        public const string TimeDatumPropertyName = "TimeDatum";

        private double _TimeDatum = 0;
        /// <summary>
        /// Gets/sets the vertical time datum of the well. This represents how much needs to be added or removed
        /// from the topmost time value of the LogData to reach the vertical position of the KB.
        /// </summary>
        public double TimeDatum {
            get { return _TimeDatum; }
            set {
                // Uses exact floating-point equality, so any tiny difference still raises
                // PropertyChanged.
                if (_TimeDatum == value)
                    return;

                _TimeDatum = value;
                RaisePropertyChanged(TimeDatumPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="KB" /> property's name.
        /// </summary>
        public const string KBPropertyName = "KB";

        private double _KB = 0;

        /// <summary>
        /// Gets/sets the Kelly Bushing.
        /// </summary>
        public double KB {
            get { return _KB; }
            set {
                if (_KB == value)
                    return;

                _KB = value;
                RaisePropertyChanged(KBPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SampleRate" /> property's name.
        /// </summary>
        public const string SampleRatePropertyName = "SampleRate";

        private double _SampleRate = 0;

        /// <summary>
        /// Gets/sets the sample rate of the LogData.
        /// </summary>
        public double SampleRate {
            get { return _SampleRate; }
            set {
                if (_SampleRate == value)
                    return;

                _SampleRate = value;
                RaisePropertyChanged(SampleRatePropertyName);
            }
        }

        public const string SeismicDatumPropertyName = "SeismicDatum";
        /// <summary>
        /// NaN marks an unset value. Because NaN == NaN is false, assigning NaN again still raises
        /// PropertyChanged.
        /// </summary>
        private double _SeismicDatum = double.NaN;
        public double SeismicDatum {
            get { return _SeismicDatum; }
            set {
                if (_SeismicDatum == value)
                    return;

                _SeismicDatum = value;
                RaisePropertyChanged(SeismicDatumPropertyName);
            }
        }

        public const string SeismicVelocityPropertyName = "SeismicVelocity";
        /// <summary>
        /// NaN marks an unset value, and the same NaN comparison applies as for SeismicDatum.
        /// </summary>
        private double _SeismicVelocity = double.NaN;
        public double SeismicVelocity {
            get { return _SeismicVelocity; }
            set {
                if (_SeismicVelocity == value)
                    return;

                _SeismicVelocity = value;
                RaisePropertyChanged(SeismicVelocityPropertyName);
            }
        }

        public Guid ID { get; private set; }

        /// <summary>
        /// Backing fields are assigned directly so that construction raises no PropertyChanged.
        /// </summary>
        public WellVMO(Well well) {
            // ID is taken from the Well and cannot be changed afterwards, so it links this object
            // back to its model.
            ID = well.ID;
            _Title = well.Title;
            _TimeDatum = well.TimeDatum;
            _KB = well.KB;
            _SampleRate = well.SampleRate;
            _SeismicDatum = well.SeismicDatum;
            _SeismicVelocity = well.SeismicVelocity;

            LogData = well.LogData;
            TopsData = well.Tops;
            OutputData = well.OutputData;
            IsoData = well.IsoData;
        }

        public Well_LogData LogData { get; private set; }

        public Well_Tops TopsData { get; private set; }

        public Well_OutputData OutputData { get; private set; }

        public Well_IsoData IsoData { get; private set; }
    }
}
