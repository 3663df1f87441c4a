// Stand-in for the host platform: the trend storage configurator of one trend recording object of a project.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem.Trace.Record
{
    public class TrendStorageConfigurator : ITrendStorageConfigurator3
    {
        private readonly int _nProjectHandle;
        private readonly Guid _gdTrendRecording;

        public TrendStorageConfigurator(int nProjectHandle, Guid gdTrendRecording)
        {
            _nProjectHandle = nProjectHandle;
            _gdTrendRecording = gdTrendRecording;
        }

        public IObject GetTrendStorageObject() => SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _gdTrendRecording).Object;
    }
}
