/*
 * Wraps one object that is both an IConnector and an IIoProvider, so device-tree code can use both
 * views and move along parent and child links as wrappers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    [DebuggerDisplay("{IoProvider.GetMetaObject().Name} role = {Connector.ConnectorRole}, moduleType = {Connector.ModuleType}")]
    class IoPronnector
    {
        IConnector m_con;
        IIoProvider m_iop;

        /// <summary>
        /// Both constructors reject null with ArgumentNullException and reject an object that lacks
        /// the other interface with ArgumentException, so both fields always refer to the same
        /// object.
        /// </summary>
        public IoPronnector(IConnector con)
        {
            if (con == null)
                throw new ArgumentNullException("con");
            if (!(con is IIoProvider))
                throw new ArgumentException("con");

            m_con = con;
            m_iop = (IIoProvider)con;
        }

        public IoPronnector(IIoProvider iop)
        {
            if (iop == null)
                throw new ArgumentNullException("iop");
            if (!(iop is IConnector))
                throw new ArgumentException("iop");

            m_con = (IConnector)iop;
            m_iop = iop;
        }

        public IConnector Connector
        {
            get
            {
                return m_con;
            }
        }

        public IIoProvider IoProvider
        {
            get
            {
                return m_iop;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when there is no parent or the parent is not a
        /// connector. A new wrapper is created on each access.
        /// </summary>
        public IoPronnector Parent
        {
            get
            {
                if (m_iop.Parent == null)
                    return null;
                if (!(m_iop.Parent is IConnector))
                    return null;

                return new IoPronnector(m_iop.Parent);
            }
        }

        /// <summary>
        /// Each child goes through the IIoProvider constructor, which throws ArgumentException for
        /// a child that is not also an IConnector.
        /// </summary>
        public IEnumerable<IoPronnector> Children
        {
            get
            {
                return Fun.Map<IIoProvider, IoPronnector>(
                    iop => new IoPronnector(iop),
                    m_iop.Children);
            }
        }
    }
}
