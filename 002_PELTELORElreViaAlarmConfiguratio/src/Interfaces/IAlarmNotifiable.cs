using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public interface IAlarmNotifiable
    {
    }
}
