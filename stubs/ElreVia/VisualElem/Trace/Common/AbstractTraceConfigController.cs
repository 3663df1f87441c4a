// Stand-in for the host platform: the base of the trace configuration pages' controllers: the project, application,
// visualization and data source the trace belongs to, and the input assistant for the variables a page asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public abstract class AbstractTraceConfigController
    {
        /// <summary>The type classes a traced variable may have.</summary>
        protected static readonly TypeClass[] s_PrimitiveTypeClasses =
        {
            TypeClass.Bool, TypeClass.Byte, TypeClass.Word, TypeClass.DWord, TypeClass.LWord, TypeClass.SInt, TypeClass.Int,
            TypeClass.DInt, TypeClass.LInt, TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt, TypeClass.ULInt, TypeClass.Real,
            TypeClass.LReal, TypeClass.Time, TypeClass.LTime, TypeClass.Enum
        };

        protected readonly int _iProjectHandle;
        protected readonly Guid _gdApplication;
        protected readonly Guid _gdVisualization;
        protected readonly IDataSourceObject _dataSource;

        protected AbstractTraceConfigController(int iProjectHandle, Guid gdApplication, Guid gdVisualization, IDataSourceObject dataSource)
        {
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;
            _dataSource = dataSource;
        }

        /// <summary>The categories whose items complete what is typed in the page's variable fields.</summary>
        protected abstract IInputAssistantCategory[] IntellisenseCategories { get; }

        /// <summary>A category of the variables of the given type classes; pointers are not offered.</summary>
        protected IInputAssistantCategory CreateVarInputCategory(string stName, TypeClass[] typeClasses, AcceptVariableEventHandler callback, out bool bAllowPointer)
        {
            bAllowPointer = false;
            return new TraceVariablesInputAssistantCategory(stName, _gdApplication, callback);
        }

        /// <summary>A variable is offered when its type is one of the primitive type classes.</summary>
        protected bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
            => null != variable?.CompiledType && s_PrimitiveTypeClasses.Contains(variable.CompiledType.Class);

        /// <summary>The items of the completion categories whose names start with the text.</summary>
        protected IInputAssistantItem[] IntelliSenseItemsCallback(string stText)
        {
            List<IInputAssistantItem> items = new List<IInputAssistantItem>();
            foreach (IInputAssistantCategory category in IntellisenseCategories ?? new IInputAssistantCategory[0])
                items.AddRange(category.GetItems(false, _iProjectHandle, _gdVisualization)
                    .Where(item => item.Name.StartsWith(stText ?? string.Empty, StringComparison.OrdinalIgnoreCase)));
            return items.ToArray();
        }

        /// <summary>The host's input assistant over the categories; the text chosen (null: cancelled).</summary>
        protected string LauchInputAssistant(IWin32Window owner, IInputAssistantCategory[] categories)
            => new InputAssistantService().Invoke(categories, null, null, null, null, null, _iProjectHandle, _gdVisualization, owner);
    }
}
