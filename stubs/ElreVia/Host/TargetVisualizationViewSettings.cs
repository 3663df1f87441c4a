// Stand-in for the host platform: the view settings of the target visualization (kept with it; set through their
// properties).
using System.Drawing;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class TargetVisualizationViewSettings : GenericObject2, ITargetVisualizationViewSettings, ITargetVisualizationViewSettings3, ITargetVisualizationViewSettings4
    {
        [DefaultSerialization("StartVisu")]
        private string _startVisu = string.Empty;

        [DefaultSerialization("BestFit")]
        private bool _bestFit;

        [DefaultSerialization("ClientSizeMode")]
        private VisualClientSizeMode _clientSizeMode;

        [DefaultSerialization("ClientWidth")]
        private int _clientWidth;

        [DefaultSerialization("ClientHeight")]
        private int _clientHeight;

        [DefaultSerialization("UpdateRate")]
        private int _updateRate = 200;

        public string StartVisu { get => _startVisu; set => _startVisu = value; }

        public bool BestFit { get => _bestFit; set => _bestFit = value; }

        public VisualClientSizeMode ClientSizeMode { get => _clientSizeMode; set => _clientSizeMode = value; }

        public Size ClientSize => new Size(_clientWidth, _clientHeight);

        public int UpdateRate { get => _updateRate; set => _updateRate = value; }

        [DefaultSerialization("ClientOperationType")]
        private eDefaultInputSetting _clientOperationType;

        [DefaultSerialization("ScaleTypeIsotropic")]
        private bool _scaleTypeIsotropic;

        public eDefaultInputSetting ClientOperationType { get => _clientOperationType; set => _clientOperationType = value; }

        public bool ScaleTypeIsotropic { get => _scaleTypeIsotropic; set => _scaleTypeIsotropic = value; }

        /// <summary>The buffer the client and the runtime exchange their data in, in bytes (50000 unless set).</summary>
        [DefaultSerialization("CommBufferSize")]
        private int _commBufferSize = 50000;

        public int CommBufferSize { get => _commBufferSize; set => _commBufferSize = value; }
    }
}
