/*
 * Backs the LAS export dialog. The header fields are read and written directly in application
 * settings. The depth range and step are derived from the interpolated data each time an
 * ExportInterpolationMessage arrives: the data service is asked for the interpolated sets, and the
 * first set's start depth, stop depth and spacing are shown. The browse command fills in the
 * output file name, and the export command copies the header fields into an ExportInterpInfo and
 * passes it to the data service's ExportInterpolation.
 */
using System;
using System.Collections.Generic;
using DataInterpolator.Model;
using DataInterpolator.Properties;
using DataInterpolator.ViewModel.Messages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;

namespace DataInterpolator.ViewModel
{
    public class ExportInterpolationViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Supplies the interpolated sets on each refresh and receives the export request.
        /// </summary>
        private readonly IDataService _DataService;
        /// <summary>
        /// Backing fields for the read-outs that OnFullRefresh fills in; they stay at zero until a
        /// message brings data.
        /// </summary>
        private double _StartDepth;
        private double _StopDepth;
        private double _Step;

        #endregion
        #region Constructor

        public ExportInterpolationViewModel(IDataService dataService)
        {
            _DataService = dataService;

            // Nothing is loaded at construction, so the depth read-outs remain zero until the
            // first ExportInterpolationMessage arrives.
            Messenger.Default.Register<ExportInterpolationMessage>(this, OnFullRefresh);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Starts as an empty list so the count check in OnFullRefresh works before any data has
        /// been supplied.
        /// </summary>
        private IList<DataSet> _InterpolatedSets = new List<DataSet>();
        private void OnFullRefresh(ExportInterpolationMessage message)
        {
            // The callback receives five values and keeps only the interpolated sets. If the
            // callback has not run by the time this call returns, the check below reads the list
            // from the previous refresh, or the initial empty list.
            _DataService.GetInterpolatedValues((left, interp, right, leftTrueOffset, rightTrueOffset) => _InterpolatedSets = interp);

            // The depths of the first level, as ExportInterpInfo.GenerateLAS writes them
            if (_InterpolatedSets.Count > 0 && _InterpolatedSets[0] != null)
            {
                // Reached only when a first set exists; an empty list or a null first entry leaves
                // the previous read-outs unchanged.
                var data = _InterpolatedSets[0];
                StartDepth = ExportInterpInfo.StartDepth(data);
                StopDepth = ExportInterpInfo.StopDepth(data);
                // Step takes the set's XSpacing as stored, with no conversion.
                Step = data.XSpacing;
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Each header property reads and writes Settings.Default directly instead of a field.
        /// Values are therefore shared across instances of this view model and reappear when the
        /// dialog opens again in the same run. Every setter returns early on an unchanged value to
        /// avoid a redundant PropertyChanged.
        /// </summary>
        public string Filename
        {
            get { return Settings.Default.Export_Filename; }
            set
            {
                if (Settings.Default.Export_Filename == value) return;
                Settings.Default.Export_Filename = value;
                RaisePropertyChanged("Filename");
            }
        }
        
        public string Company
        {
            get { return Settings.Default.Export_Company; }
            set
            {
                if (Settings.Default.Export_Company == value) return;
                Settings.Default.Export_Company = value;
                RaisePropertyChanged("Company");
            }
        }

        public string WellTitle
        {
            get { return Settings.Default.Export_WellTitle; }
            set
            {
                if (Settings.Default.Export_WellTitle == value) return;
                Settings.Default.Export_WellTitle = value;
                RaisePropertyChanged("WellTitle");
            }
        }

        public string Field
        {
            get { return Settings.Default.Export_Field; }
            set
            {
                if (Settings.Default.Export_Field == value) return;
                Settings.Default.Export_Field = value;
                RaisePropertyChanged("Field");
            }
        }

        public string Location
        {
            get { return Settings.Default.Export_Location; }
            set
            {
                if (Settings.Default.Export_Location == value) return;
                Settings.Default.Export_Location = value;
                RaisePropertyChanged("Location");
            }
        }

        public string API
        {
            get { return Settings.Default.Export_API; }
            set
            {
                if (Settings.Default.Export_API == value) return;
                Settings.Default.Export_API = value;
                RaisePropertyChanged("API");
            }
        }

        public string Country
        {
            get { return Settings.Default.Export_Country; }
            set
            {
                if (Settings.Default.Export_Country == value) return;
                Settings.Default.Export_Country = value;
                RaisePropertyChanged("Country");
            }
        }

        public string County
        {
            get { return Settings.Default.Export_County; }
            set
            {
                if (Settings.Default.Export_County == value) return;
                Settings.Default.Export_County = value;
                RaisePropertyChanged("County");
            }
        }

        public string State
        {
            get { return Settings.Default.Export_State; }
            set
            {
                if (Settings.Default.Export_State == value) return;
                Settings.Default.Export_State = value;
                RaisePropertyChanged("State");
            }
        }

        public string ServiceCompany
        {
            get { return Settings.Default.Export_ServiceCompany; }
            set
            {
                if (Settings.Default.Export_ServiceCompany == value) return;
                Settings.Default.Export_ServiceCompany = value;
                RaisePropertyChanged("ServiceCompany");
            }
        }

        /// <summary>
        /// DateTime == compares ticks, so a change only in the time of day still counts as a
        /// change.
        /// </summary>
        public DateTime LogDate
        {
            get { return Settings.Default.Export_LogDate; }
            set
            {
                if (Settings.Default.Export_LogDate == value) return;
                Settings.Default.Export_LogDate = value;
                RaisePropertyChanged("LogDate");
            }
        }

        /// <summary>
        /// StartDepth, StopDepth and Step are kept in fields rather than settings because each
        /// refresh recomputes them. ExportCommand does not copy them into ExportInterpInfo.
        /// </summary>
        public double StartDepth
        {
            get { return _StartDepth; }
            set
            {
                if (_StartDepth == value) return;
                _StartDepth = value;
                RaisePropertyChanged("StartDepth");
            }
        }

        public double StopDepth
        {
            get { return _StopDepth; }
            set
            {
                if (_StopDepth == value) return;
                _StopDepth = value;
                RaisePropertyChanged("StopDepth");
            }
        }

        public double Step
        {
            get { return _Step; }
            set
            {
                if (_Step == value) return;
                _Step = value;
                RaisePropertyChanged("Step");
            }
        }

        #endregion
        #region Commands

        private RelayCommand _BrowseCommand;
        /// <summary>
        /// Gets the BrowseCommand.
        /// </summary>
        public RelayCommand BrowseCommand
        {
            get
            {
                return _BrowseCommand ?? (_BrowseCommand = new RelayCommand(() =>
                    {
                        // AddExtension together with DefaultExt appends .las to a name typed
                        // without an extension; the filter lists LAS files first.
                        var dialog = new SaveFileDialog()
                        {
                            AddExtension = true,
                            DefaultExt = ".las",
                            Filter = "LAS File (*.las)|*.las|All Files (*.*)|*.*",
                            Title = "Specify the LAS File Name"
                        };

                        // Cancelling leaves Filename unchanged. Accepting stores the path through
                        // the property, which writes it to settings and notifies the view.
                        if (dialog.ShowDialog().GetValueOrDefault(false))
                        {
                            Filename = dialog.FileName;
                        }                        
                    }));
            }
        }

        private RelayCommand _ExportCommand;
        /// <summary>
        /// Gets the ExportCommand.
        /// </summary>
        public RelayCommand ExportCommand
        {
            get
            {
                return _ExportCommand ?? (_ExportCommand = new RelayCommand(() =>
                    {
                        // The info is a snapshot of the header values at the moment of export;
                        // later edits in the dialog do not affect it.
                        var info = new ExportInterpInfo
                            {
                                API = API,
                                Company = Company,
                                Country = Country,
                                County = County,
                                Field = Field,
                                Filename = Filename,
                                Location = Location,
                                LogDate = LogDate,
                                ServiceCompany = ServiceCompany,
                                State = State,
                                WellTitle = WellTitle
                            };

                        _DataService.ExportInterpolation(info);
                    }));
            }
        }

        #endregion
    }
}
