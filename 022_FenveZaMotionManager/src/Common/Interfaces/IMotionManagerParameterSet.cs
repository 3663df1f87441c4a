/*
 * Describes a named group of parameters with a Guid ID, whose contents SetParameters can replace.
 */
using FenveZa.MotionManager.Common.Interfaces;
using System;
using System.Collections.Generic;

namespace FenveZa.MotionManager.Common.Interfaces
{
    public interface IMotionManagerParameterSet
    {
        string Name { get; }

        Guid ID { get; }

        IEnumerable<IMotionManagerParameter> Parameters { get; }

        void SetParameters(IEnumerable<IMotionManagerParameter> parameters);
    }
}
