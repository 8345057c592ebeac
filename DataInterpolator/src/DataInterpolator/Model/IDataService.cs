using System;
using System.Linq;
using System.Collections.Generic;

namespace DataInterpolator.Model
{
    /// <summary>
    /// Specifies the values that need to be updated
    /// </summary>
    [Flags]
    public enum PartialUpdateTypes
    {
        /// <summary>
        /// No updates need to be made
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Update the input plot
        /// </summary>
        Input = 1,

        /// <summary>
        /// Update the extrapolated plot
        /// </summary>
        Extrapolated = 2,

        /// <summary>
        /// Update the output plot
        /// </summary>
        Output = 4,

        /// <summary>
        /// Update the analysis plot
        /// </summary>
        Analysis = 8,

        /// <summary>
        /// Update the interpolation plot
        /// </summary>
        Interp = 16,

        /// <summary>
        /// The updates after which the interpolation plot must be redrawn
        /// </summary>
        RecalculateRequired = Output | Interp,
        
        /// <summary>
        /// Update all plots
        /// </summary>
        Full = Input | Extrapolated | Output | Analysis | Interp
    }

    /// <summary>
    /// Interface to the underlying service
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// Fired when a status message is released
        /// </summary>
        event Action<string> StatusMessage;
        /// <summary>
        /// Fired when the well data is updated
        /// </summary>
        event Action<PartialUpdateTypes> WellDataUpdated;

        #region Input Events

        /// <summary>
        /// Sets the left well using the well title
        /// </summary>
        /// <param name="wellTitle">Title of desired well</param>
        void SetLeftWell(string wellTitle);

        /// <summary>
        /// Sets the right well using the well title
        /// </summary>
        /// <param name="wellTitle">Title of desired well</param>
        void SetRightWell(string wellTitle);

        /// <summary>
        /// Sets the sampling distance to resample the left and right data.
        /// </summary>
        /// <param name="distanceFeet">New sampling distance in feet</param>
        void SetSamplingDistance(double distanceFeet);

        /// <summary>
        /// Sets the number of interpolation levels
        /// </summary>
        /// <param name="levelCount">Number of levels to create</param>
        void SetInterpolationLevels(int levelCount);

        /// <summary>
        /// Sets the interpolation values that correspond with the 
        /// supplied interpolation levels.
        /// </summary>
        /// <param name="pairs">
        /// The spacing between red lines at each corresponding level
        /// </param>
        void SetInterpolationPairs(IList<InterpPair> pairs);

        #endregion

        #region Output Events

        /// <summary>
        /// Gets the interpolated values from the run-time data
        /// and passes the values to the supplied callback.
        /// </summary>
        /// <param name="callback">Method to pass the interpolated values to</param>
        void GetInterpolatedValues(Action<DataSet, IList<DataSet>, DataSet, double, double> callback);

        #endregion

        #region Database Manipulation Events

        /// <summary>
        /// Resets the database to a new database
        /// </summary>
        void NewDatabase();

        /// <summary>
        /// Gets whether the database contains changes that have not been saved
        /// </summary>
        /// <returns>True if the database has unsaved changes, false if it does not</returns>
        bool UnsavedChanges();

        /// <summary>
        /// Saves the database file.
        /// </summary>
        /// <param name="showDialog">
        /// If set to true, the user will be prompted to select a save file, 
        /// otherwise the save file is taken from the database object
        /// </param>
        /// <returns>
        /// Empty string on success, exception message on failure
        /// </returns>
        string SaveDatabaseFile(bool showDialog);

        /// <summary>
        /// Loads the specified database file
        /// </summary>
        /// <param name="filename">The name of the file to load</param>
        bool LoadDatabaseFile(string filename);

        /// <summary>
        /// Selects files to import as data into the database.
        /// </summary>
        /// <param name="fileNames">Array of file names to import.</param>
        void ImportLogFiles(IList<string> fileNames);

        /// <summary>
        /// Given a list of Well ID's as inputs, removes them 
        /// from the database.
        /// </summary>
        /// <param name="wellIDs">List of Well GUIDs to remove.</param>
        void RemoveWells(IList<Guid> wellIDs);

        #endregion

        #region Data retrieval and update events

        /// <summary>
        /// Gets the wells stored in the database.
        /// </summary>
        /// <param name="callback">
        /// The method to send the wells to in 
        /// the form of a list.
        /// </param>
        void GetWellData(Action<IList<Well>> callback);

        /// <summary>
        /// Finds the specified well by its ID and passes it to the
        /// supplied callback.
        /// </summary>
        /// <param name="id">The ID of the well.</param>
        /// <param name="callback">The method to pass the well to.</param>
        ///<remarks>
        /// The updated parameter is true if the callback function modified
        /// the well object and the changes are to be saved.
        /// 
        /// Some wells may need to be passed to other modules for modification
        /// throughout life of the application.  However, it is still beneficial
        /// to have a central place where changes are saved.  This method allows
        /// part of that modularity.
        /// </remarks>
        void UpdateWell(Guid id, Func<Well, bool> callback);

        #endregion

        #region Plot Manipulation Events

        /// <summary>
        /// Finds the selected plot reference for the plot zero axis
        /// </summary>
        /// <param name="refPoint">The name of the reference point to set as the axis' zero.</param>
        /// <returns>True if the reference point was found, false if it was not found</returns>
        bool SetZeroRef(string refPoint);

        /// <summary>
        /// Finds the selected Top Formation in the plot
        /// </summary>
        /// <param name="topFormationTitle">The name of the title to use as the Top Formation</param>
        void SetTopFormation(string topFormationTitle);

        /// <summary>
        /// Finds the selected Bottom Formation in the plot
        /// </summary>
        /// <param name="botFormationTitle">The name of the title to use as the Bottom Formation</param>
        void SetBotFormation(string botFormationTitle);

        /// <summary>
        /// Sets the window for the output data
        /// </summary>
        /// <param name="minValue">The minimum value of the window</param>
        /// <param name="maxValue">The maximum value of the window</param>
        bool SetWindow(double minValue, double maxValue);

        /// <summary>
        /// Save the interpolation file.
        /// </summary>
        /// <param name="exportInfo">Contains the information needed to export the data.</param>
        bool ExportInterpolation(ExportInterpInfo exportInfo);

        #endregion
    }
}
