/*
 * Lists the variable, execute and call notifiables as the kinds this factory supports.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{9A525753-9044-4495-96C0-D18F11279AE1}")]
    sealed class AlarmNotifiableFactory : IAlarmNotifiableFactory
    {
        #region IAlarmNotifiableFactory Members

        public IAlarmNotifiable[] SupportedInstances
        {
            get
            {
                // Each read builds a new array of new instances, so a caller can change what it
                // gets without affecting later reads.
                return new IAlarmNotifiable[] { new VariableNotifiable(), new ExecuteNotifiable(), new CallNotifiable() };
            }
        }
        #endregion
    }
}
