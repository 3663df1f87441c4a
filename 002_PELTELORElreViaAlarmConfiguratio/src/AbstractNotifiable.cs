/*
 * Holds the language model data of a notifiable alarm object; the data is serialized as
 * LanguageModelData and deep-copied on duplication.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    abstract partial class AbstractNotifiable : GenericObject2, IUpdateableGuids
    {
        internal AbstractNotifableLanguageModelData LanguageModelData
        {
            get { return _abstractNotifableLanguageModelData; }
        }

        #region IUpdateableGuids Members

        /// <summary>
        /// Puts in a new empty instance rather than clearing the old one, so anyone still holding
        /// the previous LanguageModelData keeps its contents.
        /// </summary>
        public void UpdateGuids()
        {
            _abstractNotifableLanguageModelData = new AbstractNotifableLanguageModelData();
        }

        [DefaultSerialization("LanguageModelData")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected AbstractNotifableLanguageModelData _abstractNotifableLanguageModelData = new AbstractNotifableLanguageModelData();

        #endregion
    }
}
