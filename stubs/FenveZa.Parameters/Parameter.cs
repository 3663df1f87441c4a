// Stand-in for the maker's parameter library: a drive parameter, addressed by menu and number.
namespace FenveZa.Parameters
{
    public class Parameter : IParameter
    {
        public Parameter(int menu, int number)
        {
            Menu = menu;
            Number = number;
        }

        public int Menu { get; }
        public int Number { get; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Keypad { get; set; }
        public long Minimum { get; set; }
        public long Maximum { get; set; }
        public long Default { get; set; }
        public int Precision { get; set; }
        public int Size { get; set; }
        public bool Signed { get; set; }
        public bool PseudoReadOnly { get; set; }
        public bool Writeable { get; set; }
        public int UnitId { get; set; }
        public int DisplayFormat { get; set; }
    }
}
