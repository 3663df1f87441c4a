// Stand-in for the host platform: which parameter changed.
using System;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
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
