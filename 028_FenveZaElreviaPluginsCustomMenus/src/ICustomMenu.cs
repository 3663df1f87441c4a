using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using _3S.ElreVia.Core.Objects;
// using _3S.ElreVia.Core.Project; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
// using FenveZa.Parameters.Base; // library namespace that nothing here uses (its stand-in has no type in it)
// using FenveZa.Parameters.CheckReadWrite; // library namespace that nothing here uses (its stand-in has no type in it)
using FenveZa.Parameters.Values;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// A single menu whose parameters are keyed by parameter number. The four mode flags say which
    /// drive modes the menu applies to.
    /// </summary>
    public interface ICustomMenu : IObject
    {
        string MenuName { get; set; }
        int MenuNumber { get; set; }
        bool OpenLoop { get; set; }
        bool RFC_A { get; set; }
        bool RFC_S { get; set; }
        bool Regen { get; set; }
        Guid MenuGuid { get; set; }
        bool IsModified { get; set; }
        CustomMenuType MenuType { get; set; }

        /// <summary>
        /// The key is the parameter number, so two parameters in one menu cannot share a number.
        /// </summary>
        Dictionary<int, ICustomParameter> ParametersList { get; }
        void AddParameter(ICustomParameter newParameter);
        void RemoveParameter(int key);
        void RemoveAllParameters();
        ICustomParameter GetParameter(int index);
        bool ParameterExists(int paramNum);
        CanAddResult CanAddParameter(ICustomParameter parameter);
        /// <summary>
        /// The overload taking an existing parameter can check an edited parameter while leaving
        /// out that parameter's own name and number.
        /// </summary>
        CanAddResult CanAddParameter(ICustomParameter parameter, ICustomParameter existingParameter);
        int GetNextAvailableParameterNumber();
        bool IsNameInUse(string name);
    }
}
