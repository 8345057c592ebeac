/*
 * Payloads sent through the MVVM Light Messenger between view models, each holding a value set
 * once in its constructor. RequestDataMessage carries a callback instead of data: MainViewModel
 * answers it by invoking the callback with a FullRefreshMessage, whose view wraps the shared well
 * list.
 */
using DataInterpolator.Model;
using System;
using System.Windows.Data;

namespace DataInterpolator.ViewModel.Messages {
    public class MenuCommandMessage {
        public MenuCommandMessage(MenuCommandTypes updateType) {
            CommandType = updateType;
        }

        public MenuCommandTypes CommandType { get; private set; }
    }

    public class PartialUpdateMessage {
        public PartialUpdateMessage(PartialUpdateTypes updateType) {
            UpdateType = updateType;
        }

        public PartialUpdateTypes UpdateType { get; private set; }
    }

    public class FullRefreshMessage {
        public FullRefreshMessage(ListCollectionView dataView) {
            DataView = dataView;
        }

        public ListCollectionView DataView { get; private set; }
    }

    /// <summary>
    /// Carries no data; its arrival is the whole signal.
    /// </summary>
    public class ExportInterpolationMessage {
        public ExportInterpolationMessage() { }
    }

    public class RequestDataMessage {
        public RequestDataMessage(Action<FullRefreshMessage> request) {
            RequestData = request;
        }

        public Action<FullRefreshMessage> RequestData { get; private set; }
    }
}
