/*
 * A named attribute whose equality and text form both come from its name alone, so two instances
 * carrying the same name compare equal.
 */
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Attributes
{
    /// <summary>
    /// Basic implementation of the <see cref="IAttribute"/> interface.
    /// </summary>
    public class Attribute : IAttribute
    {
        public Attribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Matches any IAttribute implementation, not only this class, by ordinal name comparison;
        /// null or a non-IAttribute object is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            IAttribute a = obj as IAttribute;
            return a != null && this.Name == a.Name;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
