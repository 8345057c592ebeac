using GalaSoft.MvvmLight.Messaging;

namespace DataInterpolator.ViewModel.Messages
{
    /// <summary>
    /// The different types of commands that can be sent to the 
    /// Message Hub to be executed.
    /// </summary>
    public enum MenuCommandTypes
    {
        /// <summary>
        /// 0 - Open a file
        /// </summary>
        Open,

        /// <summary>
        /// 1 - Interpolate the data
        /// </summary>
        ProcessInput,

        /// <summary>
        /// 2 - Save an interpolated image to a file
        /// </summary>
        SaveImage,

        /// <summary>
        /// 3 - Save the output data to a file
        /// </summary>
        SaveOutputData,

        /// <summary>
        /// 4 - Refresh the plot based on the latest values
        /// </summary>
        RefreshPlot,

        /// <summary>
        /// 5 - Undo last action to a plot
        /// </summary>
        Undo,

        /// <summary>
        /// 6 - Retry an action that has been undone
        /// </summary>
        Redo
    }
}
