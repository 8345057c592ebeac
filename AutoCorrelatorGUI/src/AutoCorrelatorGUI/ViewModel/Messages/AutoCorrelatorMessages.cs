using System;
using System.Windows.Data;

namespace AutoCorrelatorGUI.ViewModel.Messages
{
    /// <summary>
    /// The menu commands that the panels carry out.
    /// </summary>
    public enum MenuCommandTypes
    {
        /// <summary>
        /// Browse for the input file
        /// </summary>
        OpenInput,

        /// <summary>
        /// Load and process the input file
        /// </summary>
        ProcessInput
    }

    /// <summary>
    /// What was recomputed.
    /// </summary>
    public enum DataUpdateTypes
    {
        /// <summary>
        /// Output redraws the autocorrelation plot; Transform redraws the power plot. Each plot
        /// ignores the other type.
        /// </summary>
        Output,
        Transform
    }

    public class MenuCommandMessage
    {
        public MenuCommandMessage(MenuCommandTypes commandType)
        {
            CommandType = commandType;
        }

        public MenuCommandTypes CommandType { get; private set; }
    }

    public class DataUpdateMessage
    {
        public DataUpdateMessage(DataUpdateTypes updateType)
        {
            UpdateType = updateType;
        }

        public DataUpdateTypes UpdateType { get; private set; }
    }

    /// <summary>
    /// Broadcast when the well list is replaced. Receivers take DataView.SourceCollection as their
    /// list.
    /// </summary>
    public class FullRefreshMessage
    {
        public FullRefreshMessage(ListCollectionView dataView)
        {
            DataView = dataView;
        }

        public ListCollectionView DataView { get; private set; }
    }

    /// <summary>
    /// Carries the sender's callback. The handler replies by calling it, so only the panel that
    /// asked is refreshed.
    /// </summary>
    public class RequestDataMessage
    {
        public RequestDataMessage(Action<FullRefreshMessage> request)
        {
            RequestData = request;
        }

        public Action<FullRefreshMessage> RequestData { get; private set; }
    }
}
