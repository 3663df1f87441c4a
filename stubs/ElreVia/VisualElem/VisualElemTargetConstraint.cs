// Stand-in for the host platform: a constraint that a target sets on visual elements: its name, its value (an object, or
// a text where the flag says so), and whether it is active.
using System;

namespace _3S.ElreVia.VisualElem
{
    public class VisualElemTargetConstraint : IVisualElemTargetConstraint
    {
        public VisualElemTargetConstraint(string stName, object value, string stValue, VisualElemTargetContraintFlags flag, bool bActive)
        {
            Name = stName;
            Value = value;
            StringValue = stValue;
            Flag = flag;
            Active = bActive;
        }

        public string Name { get; }

        public object Value { get; }

        public string StringValue { get; }

        public VisualElemTargetContraintFlags Flag { get; }

        /// <summary>A list constraint's element names ('|' between them) are its text.</summary>
        public string ElementList => StringValue;

        public bool Active { get; set; }

        public object Clone() => MemberwiseClone();
    }
}
