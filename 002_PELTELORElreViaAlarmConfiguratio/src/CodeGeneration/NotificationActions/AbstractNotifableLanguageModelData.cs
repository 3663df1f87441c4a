/*
 * Stores one guid for the function block generated for a notification and one for its Execute
 * method. The code generator writes them as the pou id and the method id, so both keep their ids
 * from one generation to the next.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    /// <summary>The stored guids of the function block generated for a notification and of its Execute method.</summary>
    [TypeGuid("{9E50BC71-6F4D-41CA-93E8-B17F605E4C29}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AbstractNotifableLanguageModelData : GenericObject2
    {
        /// <summary>
        /// Duplication method New gives a duplicated notification fresh guids instead of the
        /// original's.
        /// </summary>
        [DefaultSerialization("FbGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _fbGuid = Guid.NewGuid();

        [DefaultSerialization("MethodExecuteGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.New)]
        private Guid _methodExecuteGuid = Guid.NewGuid();

        internal Guid FbGuid => _fbGuid;

        internal Guid MethodExecuteGuid => _methodExecuteGuid;
    }
}
