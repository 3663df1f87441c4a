// Stand-in for the host platform: one parameter of a connector's parameter set, as the device keeps it.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6EC6A919-31CA-4520-AA53-DA470B671464}")]
    public class DeviceParameter : DataElement, IParameter18
    {
        [DefaultSerialization("Id")]
        private long _lId;

        [DefaultSerialization("Description")]
        private string _stDescription;

        [DefaultSerialization("Download")]
        private bool _bDownload = true;

        [DefaultSerialization("Section")]
        internal string _stSection;

        [DefaultSerialization("CustomItems")]
        private string[] _customItems = new string[0];

        [DefaultSerialization("Unit")]
        private string _stUnit = string.Empty;

        [DefaultSerialization("OnlineAccess")]
        internal AccessRight _onlineAccess = AccessRight.ReadWrite;

        [DefaultSerialization("OfflineAccess")]
        internal AccessRight _offlineAccess = AccessRight.ReadWrite;

        [DefaultSerialization("ChannelType")]
        internal ChannelType _channelType = ChannelType.None;

        public DeviceParameter()
        {
        }

        public ChannelType ChannelType => _channelType;

        public DeviceParameter(long lId, string stDescription)
        {
            _lId = lId;
            _stDescription = stDescription;
        }

        [DefaultSerialization("FilterFlags")]
        internal string[] _filterFlags;

        public long Id => _lId;

        public string[] FilterFlags => _filterFlags;

        public override string Description => _stDescription;

        public override void SetDescription(IStringRef description) => _stDescription = description?.Default;

        [DefaultSerialization("AlwaysMapping")]
        internal bool _bAlwaysMapping;

        public bool AlwaysMapping => _bAlwaysMapping;

        public bool Download => _bDownload;

        public void SetDownload(bool bDownload) => _bDownload = bDownload;

        public AccessRight GetAccessRight(bool bOnline) => bOnline ? _onlineAccess : _offlineAccess;

        public string ParamType => BaseType;

        public ICustomItemList CustomItems => new CustomItemList(this);

        /// <summary>Null for a parameter outside every section.</summary>
        public IParameterSection Section => _stSection == null || Connector == null ? null : new ParameterSection(Connector, _stSection);

        public void MoveToSection(IParameterSection section) => _stSection = (section as ParameterSection)?.Path;

        public string Unit => _stUnit;

        public void SetUnit(IStringRef unit) => _stUnit = unit?.Default ?? string.Empty;

        /// <summary>The connector that holds the parameter (set by the connector).</summary>
        internal DeviceConnector Connector { get; set; }

        public IDeviceObject GetAssociatedDeviceObject => Connector?.GetDeviceObject();

        private sealed class CustomItemList : ICustomItemList2
        {
            private readonly DeviceParameter _parameter;

            public CustomItemList(DeviceParameter parameter)
            {
                _parameter = parameter;
            }

            public int Count => _parameter._customItems.Length;

            public System.Collections.IEnumerator GetEnumerator() => _parameter._customItems.Select(x => (ICustomItem)new CustomItem(x)).GetEnumerator();

            public ICustomItem this[int nIndex] => new CustomItem(_parameter._customItems[nIndex]);

            public int[] FindCustomItems(string stName) => Enumerable.Range(0, Count)
                .Where(i => System.Xml.Linq.XElement.Parse(_parameter._customItems[i]).Name.LocalName == stName).ToArray();

            public void Add(string stXml, int nIndex)
            {
                System.Xml.Linq.XElement.Parse(stXml);
                List<string> items = _parameter._customItems.ToList();
                items.Insert(nIndex < 0 ? items.Count : nIndex, stXml);
                _parameter._customItems = items.ToArray();
            }

            public void Clear() => _parameter._customItems = new string[0];

            public void RemoveAt(int nIndex)
            {
                List<string> items = _parameter._customItems.ToList();
                items.RemoveAt(nIndex);
                _parameter._customItems = items.ToArray();
            }
        }

        private sealed class CustomItem : ICustomItem
        {
            public CustomItem(string stData)
            {
                Data = stData;
            }

            public string Data { get; }

            public string Name => System.Xml.Linq.XElement.Parse(Data).Name.LocalName;
        }
    }
}
