// Plain stand-in for RFEM 5's application object (Dlubal.RFEM5 COM interface), which can't be had
// here. ApplicationClass is a running RFEM holding its models in memory; the last one started and
// not closed is what Marshal.GetActiveObject("RFEM5.Application") answers with, as the COM running
// object table does. LockLicense/UnlockLicense model RFEM's exclusive API lock, not a licence check.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dlubal.RFEM5
{
    public interface IApplication
    {
        void LockLicense();
        void UnlockLicense();
        IModel GetActiveModel();
        IModel CreateModel(string name);
    }

    public class ApplicationClass : IApplication
    {
        internal static ApplicationClass Running;

        private readonly List<ModelClass> _models = new List<ModelClass>();
        private ModelClass _activeModel;

        /// <summary>Starts a new RFEM, which becomes the running one.</summary>
        public ApplicationClass()
        {
            Running = this;
        }

        public bool IsLocked { get; private set; }
        public IReadOnlyList<ModelClass> Models => _models;

        public void LockLicense()
        {
            if (IsLocked)
                throw new COMException("RFEM is locked by another application.", unchecked((int)0x80004005));
            IsLocked = true;
        }

        public void UnlockLicense()
        {
            IsLocked = false;
        }

        public IModel GetActiveModel()
        {
            return _activeModel ?? throw new COMException("No model is open in RFEM.", unchecked((int)0x80004005));
        }

        public IModel CreateModel(string name)
        {
            _activeModel = new ModelClass(name);
            _models.Add(_activeModel);
            return _activeModel;
        }

        /// <summary>Ends this RFEM; it is no longer reachable through GetActiveObject.</summary>
        public void Close()
        {
            if (Running == this)
                Running = null;
        }
    }

    public static class MarshalExtensions
    {
        extension(Marshal)
        {
            /// <summary>
            /// Marshal.GetActiveObject is gone from .NET; answers with the running RFEM, or the COM error
            /// a closed RFEM gives.
            /// </summary>
            public static object GetActiveObject(string progID)
            {
                if (progID != "RFEM5.Application")
                    throw new COMException("Invalid class string (0x800401F3)", unchecked((int)0x800401F3));
                return ApplicationClass.Running
                    ?? throw new COMException("Operation unavailable (0x800401E3 (MK_E_UNAVAILABLE))", unchecked((int)0x800401E3));
            }
        }
    }
}
