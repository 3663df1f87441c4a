using System;
using System.Text;
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;

#pragma warning disable S125
namespace FenveZa.MachineControlStudio.AutoCode
{
  /// <summary>
  /// Helper class that builds a string usable as local variable declaration in VariableLists with access to the local AutoCode parameters.
  /// </summary>
  public class ParameterAccessWriter
  {
    private const string CommentTag = "//";
    /// <summary>
    /// Placeholders: {0} is the data type name, {1} the slot, {2} the menu and {3} the parameter.
    /// For example, type T, slot 1, menu 20 and parameter 3 give ReadUserParameterT(1, 20, 3).
    /// </summary>
    private const string ReadFunctionFormat = "attribute 'get_access' := 'ReadUserParameter{0}({1}, {2}, {3})'";
    private const string ReadPlcFunctionFormat = "attribute 'get_access' := '{0}'";
    /// <summary>
    /// BITNR is emitted literally; it is not a format placeholder.
    /// </summary>
    private const string ReadBitFunctionFormat = "attribute 'get_bitaccess' := 'ReadUserParameterBit({0}, {1}, {2}, BITNR)'";
    private const string WriteFunctionFormat = "attribute 'set_access' := 'WriteUserParameter{0}({1}, {2}, {3}, {4})'";
    /// <summary>
    /// {0} is the register path from GenerateArrayAccessString, and {1} is the variable name being
    /// assigned.
    /// </summary>
    private const string WritePlcFunctionFormat = "attribute 'set_access' := '{0} := {1}'";
    private const string WriteBitFunctionFormat = "attribute 'set_bitaccess' := 'WriteUserParameterBit({0}, {1}, {2}, BITNR, {3})'";
    private const string MonitorFunctionFormat = "attribute 'monitoring_instead' := 'ReadUserParameter{0}({1}, {2}, {3})'";
    private const string ValueFormat = "{0} : {1};";
    private ParameterAccessType _accessType;
    private bool _allowBitAccess;
    private string _comment;
    private IecDataType _iecDataType;
    private string _ioTypeValue;

    private int _menu;
    private bool _monitored;
    private string _name;
    private int _parameter;
    private bool _readOnly;
    private int _slot;

    /// <summary>
    /// Prevents a default instance of the <see cref="ParameterAccessWriter" /> class from being created.
    /// </summary>
    private ParameterAccessWriter()
    {
    }

    /// <summary>
    /// Enum.GetName returns null for a value not defined in IecDataType, and string.Format then
    /// writes an empty type name.
    /// </summary>
    private string IecDataTypeString => Enum.GetName(typeof(IecDataType), _iecDataType);
    /// <summary>
    /// The surrounding braces are added outside string.Format, because literal braces inside a
    /// format string would need doubling.
    /// </summary>
    private string MonitorFunction => "{" + string.Format(MonitorFunctionFormat, IecDataTypeString, _slot, _menu, _parameter) + "}";
    private string ReadBitFunction => "{" + string.Format(ReadBitFunctionFormat, _slot, _menu, _parameter) + "}";
    private string ReadFunction => "{" + string.Format(ReadFunctionFormat, IecDataTypeString, _slot, _menu, _parameter) + "}";
    private string ReadPlcFunction => "{" + string.Format(ReadPlcFunctionFormat, GenerateArrayAccessString()) + "}";
    private string VariableValue => string.Format(ValueFormat, _name, IecDataTypeString);
    private string WriteBitFunction => "{" + string.Format(WriteBitFunctionFormat, _slot, _menu, _parameter, _name) + "}";
    private string WriteFunction => "{" + string.Format(WriteFunctionFormat, IecDataTypeString, _slot, _menu, _parameter, _name) + "}";
    private string WritePlcFunction => "{" + string.Format(WritePlcFunctionFormat, GenerateArrayAccessString(), _name) + "}";

    private void CreateIecObjectAccess(StringBuilder sb)
    {
        // A null IoTypeValue produces an empty line.
        sb.AppendLine(_ioTypeValue ?? "");
    }

    /// <summary>
    /// Lines are written in a fixed order: read, read bit, write, write bit, monitor, then the
    /// declaration. For Function access with name Speed, slot 1, menu 20, parameter 3, no bit
    /// access and not read-only, this gives the get_access, set_access and monitoring_instead
    /// lines, then "Speed : T;". The bit-access lines use the function form even when
    /// registerAccess is true.
    /// </summary>
    private void CreateParameterFunctionAccess(StringBuilder sb, bool registerAccess)
    {
        sb.AppendLine((registerAccess ? ReadPlcFunction : ReadFunction) ?? "");
        if (_allowBitAccess)
        {
            sb.AppendLine(ReadBitFunction ?? "");
        }

        // Read-only parameters get neither write attribute, including the bit variant.
        if (!_readOnly)
        {
            sb.AppendLine((registerAccess ? WritePlcFunction : WriteFunction) ?? "");
            if (_allowBitAccess)
            {
                sb.AppendLine(WriteBitFunction ?? "");
            }
        }

        if (_monitored)
        {
            sb.AppendLine(MonitorFunction ?? "");
        }

        sb.AppendLine(VariableValue ?? "");
    }

    /// <summary>
    /// Maps PLC register menus 70 to 79 onto register prefixes _P to _Y and pads the parameter to
    /// at least three digits. For example, menu 72 with parameter 5 gives "_R.P005", and parameter
    /// 1234 stays "P1234".
    /// </summary>
    private string GenerateArrayAccessString()
    {
        string convFormat;
        switch (_menu)
        {
            case 70:
                convFormat = "_P.P{0}";
                break;

            case 71:
                convFormat = "_Q.P{0}";
                break;

            case 72:
                convFormat = "_R.P{0}";
                break;

            case 73:
                convFormat = "_S.P{0}";
                break;

            case 74:
                convFormat = "_T.P{0}";
                break;

            case 75:
                convFormat = "_U.P{0}";
                break;

            case 76:
                convFormat = "_V.P{0}";
                break;

            case 77:
                convFormat = "_W.P{0}";
                break;

            case 78:
                convFormat = "_X.P{0}";
                break;

            case 79:
                convFormat = "_Y.P{0}";
                break;

            default:
                // PlcRegister access therefore requires a menu from 70 to 79; any other menu makes
                // code generation throw.
                throw new InvalidOperationException("Only PLC Register menus can be referenced for AccessType.PlcRegister");
        }

        return string.Format(convFormat, _parameter.ToString("D3"));
    }

    private string GenerateCode()
    {
        var sb = new StringBuilder();
        // The comment line is added only for a non-empty comment and always comes before the
        // access lines.
        if (!string.IsNullOrEmpty(_comment))
        {
            sb.AppendLine("// " + _comment);
        }
        switch (_accessType)
        {
            case ParameterAccessType.Function:
                CreateParameterFunctionAccess(sb, false);
                break;

            case ParameterAccessType.PlcRegister:
                CreateParameterFunctionAccess(sb, true);
                break;

            case ParameterAccessType.IoConfig:
                CreateIecObjectAccess(sb);
                break;

            default:
                // Any access type other than the three handled throws.
                throw new ArgumentOutOfRangeException();
        }
        return sb.ToString();
    }

    /// <summary>
    /// Generates the variable declaration code giving access to the specified parameter.
    /// </summary>
    /// <param name="param">The parameter.</param>
    /// <returns></returns>
    public static string WriteParameter(IAutoCodeParameter param)
    {
        // The object initializer can set private fields because it runs inside the class.
        // _monitored is always true here, so every Function or PlcRegister declaration gets a
        // monitoring attribute.
        return new ParameterAccessWriter
        {
            _monitored = true,
            _accessType = param.AccessType,
            _allowBitAccess = param.BitAccess,
            _iecDataType = param.DataType,
            _ioTypeValue = param.IoTypeValue,
            _name = param.Name,
            _menu = param.Menu,
            _parameter = param.Parameter,
            _readOnly = param.ReadOnly,
            _slot = param.Slot,
            _comment = param.Comment
        }.GenerateCode();
    }
  }
}
#pragma warning restore S125
