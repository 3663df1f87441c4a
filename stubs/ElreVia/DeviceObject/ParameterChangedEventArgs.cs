// Stand-in for the host platform: which parameter changed.
using System;

namespace _3S.ElreVia.DeviceObject
{
    public class ParameterChangedEventArgs : EventArgs
    {
        public ParameterChangedEventArgs(IParameter parameter)
        {
            Parameter = parameter;
        }

        public IParameter Parameter { get; }
    }
}
