// Stand-in for the maker's menu library: a menu of a parameter file and its parameters.
using System.Collections.Generic;
using FenveZa.Parameters;

namespace FenveZa.Menus
{
    public class FileMenu
    {
        private readonly List<IParameter> _parameters = new List<IParameter>();

        public FileMenu(int number, string name)
        {
            Number = number;
            Name = name;
        }

        public int Number { get; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Keypad { get; set; }
        public MenuSubType Type { get; set; }
        public bool IsUserCustomised { get; set; }
        public int Version { get; set; }
        public uint CRC { get; set; }
        public IEnumerable<IParameter> Parameters => _parameters;

        public void AddParameter(IParameter parameter) => _parameters.Add(parameter);
    }
}
