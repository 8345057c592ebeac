/*
 * Exposes the analysis options for binding: normalization, the first-derivative flag, interval
 * time, the mother wavelet and the comparison well. Each value is stored in Settings.Default and
 * each change is forwarded to the IDataService. Getters read straight from the settings, and
 * setters return early on an unchanged value, so the data service is called only on real changes.
 * OnFullRefresh is reached through the messenger or through the callback sent in
 * RequestDataMessage. It reloads the well list and refreshes the normalization choices for the
 * current PerformAutoCorrelation value. It then picks the comparison well whose title matches the
 * saved one, or falls back to the first well.
 */
using Common.Utility;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Properties;
using AutoCorrelatorGUI.Utility;
using AutoCorrelatorGUI.ViewModel.Messages;
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;


namespace AutoCorrelatorGUI.ViewModel
{
    public class OptionsViewModel : ViewModelBase
    {
        private IDataService _DataService;

        public const string CompareWellPropertyName = "CompareWell";
        /// <summary>
        /// This field is static, so every instance shares one comparison well. CompareWell reads
        /// and writes only this field.
        /// </summary>
        public static WellVM CompareWellSetting;

        public const string NormalizationChoicePropertyName = "NormalizationChoice";
        public const string CalcFirstDerivativePropertyName = "CalcFirstDerivative";
        public const string IntervalTimeMSPropertyName = "IntervalTimeMS";
        public const string MotherWaveletChoicePropertyName = "MotherWaveletChoice";
        private MultiSelectBindingList<WellVM> _InternalWellData;

        /// <summary>
        /// Initializes a new instance of the OptionsViewModel class.
        /// </summary>
        public OptionsViewModel(IDataService dataService)
        {
            _DataService = dataService;

            // Registering before the request means this instance is already subscribed when any
            // data comes back.
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }
        
        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;

            // NormalizationOptionList is rebuilt on each get, so raising this change makes bound
            // controls read it again against the current PerformAutoCorrelation value.
            RaisePropertyChanged(nameof(NormalizationOptionList));

            // When auto-correlation is off, VarianceFunction is missing from the list, so a saved
            // choice of it is reset to None. The setter also sends None to the data service.
            if (!Settings.Default.PerformAutoCorrelation && NormalizationChoice == NormalizationTypes.VarianceFunction)
                NormalizationChoice = NormalizationTypes.None;


            // With no wells, or a null list, CompareWell keeps its previous value.
            if (_InternalWellData != null && _InternalWellData.Count > 0)
            {
                // Clearing first lets the search detect that nothing matched. Setting null raises
                // the change but skips the settings and the data service.
                CompareWell = null;

                // The first well whose Title equals the saved ComparisonWellStr wins, and later
                // wells with the same title are ignored.
                foreach (WellVM well in _InternalWellData)
                    if (well.Title == Settings.Default.ComparisonWellStr)
                    {
                        CompareWell = well;
                        break;
                    }

                // The fallback goes through the setter, so ComparisonWellStr is overwritten with
                // the first well's title and sent to the data service.
                if (CompareWell == null)
                    CompareWell = _InternalWellData[0];
            }
        }

        public WellVM CompareWell
        {
            get
            {
                return CompareWellSetting;
            }

            set
            {
                // This is a reference comparison, so assigning the same well again does nothing.
                if (CompareWellSetting == value)
                    return;

                CompareWellSetting = value;
                RaisePropertyChanged(CompareWellPropertyName);

                // A null well is stored and announced but is neither saved nor sent, so the last
                // saved title stays in the settings.
                if (CompareWellSetting != null)
                {
                    Settings.Default.ComparisonWellStr = CompareWellSetting.Title;
                    _DataService.SetCompareWell(Settings.Default.ComparisonWellStr);
                }
            }
        }

        public IEnumerable<KeyValuePair<Enum, String>> NormalizationOptionList
        {
            get
            {
                // The cast requires the returned sequence to be a List, so that an entry can be
                // removed from it below.
                List<KeyValuePair<Enum, String>> list = (List<KeyValuePair<Enum, String>>)EnumHelper.GetAllValuesAndDescriptions<NormalizationTypes>();

                // Only while PerformAutoCorrelation is off is the first VarianceFunction entry
                // removed. The loop stops after that entry.
                if (!Settings.Default.PerformAutoCorrelation)
                    for (int i = 0; i < list.Count; i++)
                        if ((NormalizationTypes)list[i].Key == NormalizationTypes.VarianceFunction)
                        {
                            list.RemoveAt(i);
                            break;
                        }

                return list;
            }
        }

        public NormalizationTypes NormalizationChoice
        {
            get
            {
                return Settings.Default.NormalizationMethod;
            }

            set
            {
                if (Settings.Default.NormalizationMethod == value)
                    return;

                // The value is written to the settings before the change is raised and
                // SetNormalization is called, so anything reading NormalizationChoice then sees
                // the new value.
                Settings.Default.NormalizationMethod = value;
                RaisePropertyChanged(NormalizationChoicePropertyName);

                _DataService.SetNormalization(Settings.Default.NormalizationMethod);
            }
        }

        public bool CalcFirstDerivative
        {
            get
            {
                return Settings.Default.CalcFirstDerivative;
            }

            set
            {
                if (Settings.Default.CalcFirstDerivative == value)
                    return;

                Settings.Default.CalcFirstDerivative = value;
                RaisePropertyChanged(CalcFirstDerivativePropertyName);

                _DataService.SetCalcDerivative(Settings.Default.CalcFirstDerivative);
            }
        }

        public double IntervalTimeMS
        {
            get
            {
                return Settings.Default.IntervalTimeMS;
            }

            set
            {
                // This is exact double equality, so any different value, however close, is saved
                // and sent to the data service.
                if (Settings.Default.IntervalTimeMS == value)
                    return;

                Settings.Default.IntervalTimeMS = value;
                RaisePropertyChanged(IntervalTimeMSPropertyName);

                _DataService.SetIntervalTime(Settings.Default.IntervalTimeMS);
            }
        }

        public IEnumerable<KeyValuePair<Enum, String>> MotherWaveletOptionList
        {
            get
            {
                // Unlike the normalization list, the wavelet choices are never filtered.
                return EnumHelper.GetAllValuesAndDescriptions<MotherWaveletTypes>();
            }
        }

        public MotherWaveletTypes MotherWaveletChoice
        {
            get
            {
                return Settings.Default.MotherWavelet;
            }

            set
            {
                if (Settings.Default.MotherWavelet == value)
                    return;

                Settings.Default.MotherWavelet = value;
                RaisePropertyChanged(MotherWaveletChoicePropertyName);

                _DataService.SetMotherWavelet(Settings.Default.MotherWavelet);
            }
        }

        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get
            {
                return _InternalWellData;
            }

            set
            {
                // Unlike the other setters, this one raises the change even when the same list is
                // assigned again.
                _InternalWellData = value;
                RaisePropertyChanged("InternalWellData");
            }
        }
    }
}
