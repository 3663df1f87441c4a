/*
 * Carries visualization context through compile and download notifications, and formats
 * visualization messages for the message store. InternalVisualizationEventArgs validates and holds
 * a project handle, an application guid and a visual manager object. The compile, after-compile
 * and download subclasses add only the compile arguments, which the after-compile variant exposes.
 * VisualMessage builds a MessageStorageMessage with the severity stored as an int, and forwards
 * the IMessage members to the base values.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public class InternalVisualizationEventArgs : EventArgs
    {
        private readonly Guid _gdApplicaton;

        private readonly int _nProjectHandle;
        private readonly IVisualManagerObject _vmo;

        public InternalVisualizationEventArgs(int nProjectHandle, Guid gdApplication,
            IVisualManagerObject vmo)
        {
            // The visual manager must be non-null and the application guid non-empty; the project
            // handle is not checked.
            if (vmo == null)
                throw new ArgumentNullException("vmo");
            if (gdApplication == Guid.Empty)
                throw new ArgumentException("gdApplication");
            _nProjectHandle = nProjectHandle;
            _gdApplicaton = gdApplication;
            _vmo = vmo;
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ApplicationGuid
        {
            get { return _gdApplicaton; }
        }

        public IVisualManagerObject VisualManager
        {
            get { return _vmo; }
        }
    }

    public class CompileApplicationWithInternalVisualizationEventArgs : InternalVisualizationEventArgs
    {
        /// <summary>
        /// The application guid is read from the compile arguments, so the base constructor rejects
        /// compile arguments whose guid is empty.
        /// </summary>
        public CompileApplicationWithInternalVisualizationEventArgs(int nProjectHandle, CompileEventArgs args,
            IVisualManagerObject vmo)
            : base(nProjectHandle, args.ApplicationGuid, vmo)
        {
        }
    }

    public class AfterCompileApplicationWithInternalVisualizationEventArgs :
        CompileApplicationWithInternalVisualizationEventArgs
    {
        private readonly AfterCompileEventArgs _args;

        public AfterCompileApplicationWithInternalVisualizationEventArgs(int nProjectHandle,
            AfterCompileEventArgs args, IVisualManagerObject vmo)
            : base(nProjectHandle, args, vmo)
        {
            if (args == null)
                throw new ArgumentNullException("args");
            _args = args;
        }

        public AfterCompileEventArgs CompileArgs
        {
            get { return _args; }
        }
    }

    /// <summary>
    /// Adds no data beyond the base class.
    /// </summary>
    public class DuringDownloadWithInternalVisualizationEventArgs : InternalVisualizationEventArgs
    {
        public DuringDownloadWithInternalVisualizationEventArgs(int nProjectHandle, Guid gdApplication,
            IVisualManagerObject vmo)
            : base(nProjectHandle, gdApplication, vmo)
        {
        }
    }

    #region Messages

    internal class VisualMessage : MessageStorageMessage, IMessage
    {
        /// <summary>
        /// Severity is stored as its int value. The constructors without length and position pass 0
        /// for both, and every constructor passes 0 as the final base argument.
        /// </summary>
        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev, Int16 sLength, long lPosition)
            : base(nProjHandle, gdObj, stText, (int) sev, sLength, lPosition, 0)
        {
        }

        public VisualMessage(IMetaObject mo, string stText, Severity sev, Int16 sLength, long lPosition)
            : base(mo.ProjectHandle, mo.ObjectGuid, stText, (int) sev, sLength, lPosition, 0)
        {
        }

        public VisualMessage(Guid gdObj, int nProjHandle, string stText, Severity sev)
            : base(nProjHandle, gdObj, stText, (int) sev, 0, 0, 0)
        {
        }

        public VisualMessage(IMetaObject mo, string stText, Severity sev)
            : base(mo.ProjectHandle, mo.ObjectGuid, stText, (int) sev, 0, 0, 0)
        {
        }

        /// <summary>
        /// Converts the stored int back to Severity; this works because every constructor stored a
        /// Severity cast to int.
        /// </summary>
        public Severity Severity
        {
            get { return (Severity) base.SeverityInt; }
        }

        #region IMessage Members

        /// <summary>
        /// These explicit IMessage members are reachable only through an IMessage reference, and
        /// each returns the matching base value.
        /// </summary>
        int IMessage.ProjectHandle
        {
            get { return base.ProjectHandle; }
        }

        Guid IMessage.ObjectGuid
        {
            get { return base.ObjectGuid; }
        }

        long IMessage.Position
        {
            get { return base.Position; }
        }

        Int16 IMessage.PositionOffset
        {
            get { return base.PositionOffset; }
        }

        Int16 IMessage.Length
        {
            get { return base.Length; }
        }

        string IMessage.Text
        {
            get { return base.Text; }
        }

        #endregion
    }

    #endregion
}
