// Stand-in for the host platform: converts between a property's value and the list of choices the property view shows.
using System.Collections;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewObjectWrapper
    {
        object ConvertToStandardObject(ArrayList arrayObject);

        ArrayList ConvertToArrayObject(object standardObject);

        ArrayList ArrayListObject { get; set; }

        object StandardObject { get; set; }
    }
}
