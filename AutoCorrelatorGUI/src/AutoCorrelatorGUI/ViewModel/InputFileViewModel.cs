/*
 * Lets the user pick an input file and hands it, along with the autocorrelation flag, to the data
 * service. Both values are kept directly in Settings.Default, and menu messages trigger the same
 * two commands the UI binds to.
 */
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.ViewModel.Messages;
using AutoCorrelatorGUI.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace AutoCorrelatorGUI.ViewModel
{
    public class InputFileViewModel : ViewModelBase
    {
        private IDataService _DataService;

        public InputFileViewModel(IDataService dataService)
        {
            _DataService = dataService;

            // Only the open and process menu commands are acted on; other command types are
            // ignored.
            Messenger.Default.Register<MenuCommandMessage>(this, OnMenuCommand);
        }

        private void OnMenuCommand(MenuCommandMessage command)
        {
            if (command.CommandType == MenuCommandTypes.OpenInput)
            {
                OpenFileDialogCommand.Execute(null);
            }
            else if (command.CommandType == MenuCommandTypes.ProcessInput)
            {
                LoadInputFileCommand.Execute(null);
            }
        }

        public const string InputFilePropertyName = "InputFile";
        /// <summary>
        /// Backed by Settings.Default rather than a field; the equality check skips notification
        /// when the value does not change.
        /// </summary>
        public string InputFile
        {
            get
            {
                return Settings.Default.InputFile;
            }
            set
            {
                if (Settings.Default.InputFile == value)
                {
                    return;
                }
                Settings.Default.InputFile = value;
                RaisePropertyChanged(InputFilePropertyName);
            }
        }

        public const string PerformAutoCorrelationPropertyName = "PerformAutoCorrelation";
        public bool PerformAutoCorrelation
        {
            get
            {
                return Settings.Default.PerformAutoCorrelation;
            }
            set
            {
                if (Settings.Default.PerformAutoCorrelation == value)
                {
                    return;
                }
                Settings.Default.PerformAutoCorrelation = value;
                RaisePropertyChanged(PerformAutoCorrelationPropertyName);
            }
        }

        private RelayCommand _OpenFileDialogCommand;
        public RelayCommand OpenFileDialogCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return _OpenFileDialogCommand
                    ?? (_OpenFileDialogCommand = new RelayCommand(
                    () =>
                    {
                        var openFileDialog = new Microsoft.Win32.OpenFileDialog();
                        // The dialog opens at the current input file path.
                        openFileDialog.InitialDirectory = InputFile;
                        openFileDialog.Multiselect = false;
                        var dialogResult = openFileDialog.ShowDialog();
                        // ShowDialog returns a nullable bool; both false and null mean no file was
                        // chosen, which leaves InputFile unchanged.
                        if (dialogResult != true)
                        {
                            return;
                        }
                        if (openFileDialog.FileName == null)
                        {
                            openFileDialog.FileName = string.Empty;
                        }
                        InputFile = openFileDialog.FileName;
                    }));
            }
        }

        private RelayCommand _LoadInputFileCommand;
        public RelayCommand LoadInputFileCommand
        {
            get
            {
                return _LoadInputFileCommand
                    ?? (_LoadInputFileCommand = new RelayCommand(
                    () =>
                    {
                        // Passes the settings values as they stand at the moment the command runs,
                        // not when it was created.
                        _DataService.SetInputFile(InputFile, PerformAutoCorrelation);
                    }));
            }
        }
    }
}
