/*
 * Holds a named parameter collection. Each instance gets a new Guid at construction, so two sets
 * with the same name still differ by ID.
 */
using FenveZa.MotionManager.Common.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MotionManager.Parameter
{
    public class MotionManagerParameterSet : IMotionManagerParameterSet
    {
        public string Name { get; }

        public Guid ID { get; }

        public IEnumerable<IMotionManagerParameter> Parameters { get; private set; }

        /// <summary>
        /// Parameters stays null until SetParameters is called.
        /// </summary>
        public MotionManagerParameterSet(string name)
        {
            Name = name;
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Stores the sequence as given, including null, unlike SetParameters.
        /// </summary>
        public MotionManagerParameterSet(string name, IEnumerable<IMotionManagerParameter> parameters)
            : this(name)
        {
            Parameters = parameters;
        }

        public void SetParameters(IEnumerable<IMotionManagerParameter> parameters)
        {
            // A null or empty input becomes an empty sequence, so Parameters is non-null after
            // this call.
            if (parameters != null && parameters.Any())
            {
                Parameters = parameters;
                return;
            }

            Parameters = Enumerable.Empty<IMotionManagerParameter>();
        }
    }
}
