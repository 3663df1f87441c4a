// Stand-in for the host platform: the id ranges of a safety configuration's inputs and outputs.
namespace _3S.ElreVia.DeviceObject
{
    public class MappingParameter
    {
        public IdRange Inputs { get; set; } = new IdRange();

        public IdRange Outputs { get; set; } = new IdRange();

        public class IdRange
        {
            public uint StartID { get; set; }

            public uint EndID { get; set; }
        }
    }
}
