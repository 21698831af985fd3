using System;
using Dlubal.RFEM5;
using System.Runtime.InteropServices;

using Rhino.Geometry;

namespace WeldeFen.RFEMLink.Backend
{
    /// <summary>
    /// Subclasses pick one of the open methods, matching RFEMModelType, and must call
    /// CloseActiveModel when done.
    /// </summary>
    public abstract class RFEMConnection
    {
        protected IModel _rModel;
        protected IApplication _rApplication;
        protected IModelData _rModelData;
        protected ILoads _rLoads;
        protected ImportContainer _importContainer;

        /// <summary>
        /// Open Active model in an external app
        /// </summary>
        /// <returns></returns>
        protected bool OpenActiveModel()
        {
            try
            {
                _rApplication = Marshal.GetActiveObject("RFEM5.Application") as IApplication;
                // The license is locked right after attaching and is only unlocked in
                // CloseActiveModel.
                _rApplication.LockLicense();
                _rModel = _rApplication.GetActiveModel();
            }
            catch (System.Exception ex)
            {
                // Failures are recorded rather than rethrown, so _importContainer must be set
                // before any open method is called.
                _importContainer.ErrorMessages.Add(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a new model in an open app
        /// </summary>
        /// <returns></returns>
        protected bool CreateNewModelToActiveApplication(string name = null)
        {
            try
            {
                _rApplication = Marshal.GetActiveObject("RFEM5.Application") as IApplication;
                _rApplication.LockLicense();
                // With no name given, a new GUID keeps each created model name unique.
                _rModel = _rApplication.CreateModel(name ?? Guid.NewGuid().ToString());
                // The second argument is false, so the axis is set without asking for any other
                // change. New models always get Z pointing up.
                _rModel.SetGlobalZAxisOrientation(OrientationType.Z_UP_OR_VERTICAL, false);
            }
            catch (Exception ex)
            {
                _importContainer.ErrorMessages.Add(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Create a new model in a new app
        /// </summary>
        /// <returns></returns>
        protected bool CreateNewModelToNewApplication(string name = null)
        {
            try
            {
                _rApplication = new ApplicationClass();
                _rApplication.LockLicense();
                _rModel = _rApplication.CreateModel(name ?? Guid.NewGuid().ToString());
                _rModel.SetGlobalZAxisOrientation(OrientationType.Z_UP_OR_VERTICAL, false);
            }
            catch (Exception ex)
            {
                _importContainer.ErrorMessages.Add(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Close RFEM or calculation engine without saving,
        /// depending on how it was opened
        /// </summary>
        protected void CloseActiveModel()
        {
            //Close the Model.
            this._rModel = null;
            // This is null when opening failed before the application was reached, so there is no
            // license to unlock.
            if (_rApplication != null)
            {
                _rApplication.UnlockLicense();
                _rApplication = null;
            }
            
            /*---If we dont release the objects, 
            that we've accessed via the RFEM-API,
            it will not be possible to connect to RFEM after 
            exporting or updating a model (requires a restart of the 
            respective program).---*/
            GC.Collect();
            // Waiting for finalizers after the collect lets the released COM wrappers actually let
            // go before another connection is tried.
            GC.WaitForPendingFinalizers();
        }

        protected void ReportProgress(string message, ref int i,ProgressReport progressReport, IProgress<ProgressReport> progress,int totSteps)
        {
            // Integer division truncates, so with totSteps 7 and i 3 this gives 300 / 7 = 42.
            // totSteps must not be zero.
            progressReport.Progress = i * 100 / totSteps;
            progressReport.Message = message;
            progress?.Report(progressReport);
            // The step counter is passed by ref, so each call moves the caller's counter on for
            // the next report.
            i++;
        }
    }

    public enum RFEMModelType
    {
        ActiveModel = 0,
        ActiveApplicationNewModel = 1,
        NewApplicationNewModel =2
    }
}
