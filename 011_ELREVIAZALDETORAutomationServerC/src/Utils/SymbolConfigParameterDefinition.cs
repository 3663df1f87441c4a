/*
 * Reads a symbol configuration XML document into a flat list of parameter definitions. It first
 * maps node type names to IEC type names using the simple types in TypeList, skipping aliased,
 * pointer, reference and subrange types. It then walks each node under NodeList recursively, joins
 * nested names with dots, and turns each leaf into a definition whose IO direction comes from its
 * access attribute. A leaf whose type has no IEC mapping is dropped. Every element lookup uses the
 * namespace in Ns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon.Parameter;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public class SymbolConfigParameterDefinition
    {
        /// <summary>
        /// Elements must carry this namespace; otherwise the lookups find nothing and the result is
        /// empty.
        /// </summary>
        internal static readonly XNamespace Ns =
            "http://www.ixdetor.com/schemas/Symbolconfiguration.xsd";

        public static IList<ParameterDefinition> GetParameterDefinitions(string symbolConfigXML)
        {
            // Malformed XML makes Parse throw. A missing root or TypeList only yields an empty
            // type map, not an error.
            var xDocument = XDocument.Parse(symbolConfigXML);
            var dataTypeStructElement = xDocument.Element(Ns + "Symbolconfiguration")
                ?.Element(Ns + "TypeList")
                ?.Elements(Ns + "TypeSimple")
                .Where(IsValidSimpleType);
            // ToDictionary throws if two kept simple types share the same name attribute.
            var iecTypeMappings = dataTypeStructElement
                                      ?.Select(node => new
                                      {
                                          IecType = node.Attribute("iecname")?.Value,
                                          NodeType = node.Attribute("name")?.Value
                                      })
                                      .Where(m => !string.IsNullOrWhiteSpace(m.IecType) &&
                                                  !string.IsNullOrWhiteSpace(m.NodeType))
                                      .ToDictionary(m => m.NodeType, m => m.IecType)
                                  ?? new Dictionary<string, string>();

            // A document without a NodeList produces an empty list.
            var nodesRoot = xDocument.Element(Ns + "Symbolconfiguration")?.Element(Ns + "NodeList")
                ?.Elements(Ns + "Node");
            List<ParameterDefinition> list = new List<ParameterDefinition>();
            if (nodesRoot != null)
            {
                foreach (var node in nodesRoot)
                {
                    ReadParams(node, iecTypeMappings, list);
                }
            }

            list = list.Where(definition => !string.IsNullOrWhiteSpace(definition.IECType)).ToList();
            
            return list;
        }

        private static bool IsValidSimpleType(XElement element)
        {
            // A type with either alias attribute is left out, so only types without aliases supply
            // IEC names.
            if (element.Attribute("aliasedtype") != null || element.Attribute("aliasediecname") != null)
            {
                return false;
            }

            // A missing typeclass passes, because string.Equals with null against these names
            // returns false.
            var typeClass = element.Attribute("typeclass")?.Value;
            return !string.Equals(typeClass, "Pointer", StringComparison.OrdinalIgnoreCase) &&
                   !string.Equals(typeClass, "Reference", StringComparison.OrdinalIgnoreCase) &&
                   !string.Equals(typeClass, "Subrange", StringComparison.OrdinalIgnoreCase);
        }

        private static void ReadParams(XElement node, IDictionary<string, string> typeMapping,
            List<ParameterDefinition> list, string baseName = "")
        {
            if (list == null)
            {
                throw new ArgumentNullException(nameof(list));
            }

            if (typeMapping == null)
            {
                throw new ArgumentNullException(nameof(typeMapping));
            }

            var nodeName = node.Attribute("name")?.Value;
            // A node without a name is skipped together with all of its children.
            if (nodeName == null || string.IsNullOrWhiteSpace(nodeName))
            {
                return;
            }
            // Nested names join with dots. For example, a node Main containing a node Speed
            // becomes Main.Speed.
            var name = baseName == "" ? nodeName : baseName + "." + nodeName;
            // A node with child Node elements is treated only as a container, so its own access
            // and type are not read.
            if (node.Elements(Ns + "Node").Any())
            {
                foreach (var child in node.Elements(Ns + "Node"))
                {
                    ReadParams(child, typeMapping, list, name);
                }

                return;
            }
            
            var access = node.Attribute("access")?.Value;
            IOType ioType;
            // Read maps to Out, Write to In and ReadWrite to InOut. Any other value, including a
            // missing attribute, throws and aborts the whole parse, even for a leaf that would
            // later be dropped for its type.
            switch (access)
            {
                case "Read":
                    ioType = IOType.Out;
                    break;
                case "Write":
                    ioType = IOType.In;
                    break;
                case "ReadWrite":
                    ioType = IOType.InOut;
                    break;
                default:
                    throw new ArgumentException("IOType not valid for param " + name);
            }

            // A leaf whose type attribute is missing, or names a type absent from the map such as
            // a pointer type, is dropped without error.
            if (node.Attribute("type")?.Value is { } elreviaType &&
                typeMapping.TryGetValue(elreviaType, out var iecType) &&
                !string.IsNullOrWhiteSpace(iecType))
            {
                // Comment is looked up in the document namespace.
                var comment = node.Element(Ns + "Comment")?.Value;
                // Comment stays null when the node has no Comment child.
                list.Add(new ParameterDefinition
                {
                    Name = name,
                    IOType = ioType,
                    IECType = iecType,
                    Comment = comment
                });
            }
        }
    }
}
