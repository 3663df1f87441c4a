/*
 * Gives the Guid of the object type it replaces and decides, for a given parent object, whether it
 * accepts that parent.
 */
using System;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IStandardObjectFactoryReplacement
    {
        bool AcceptsParentObject(IObject parentObject);

        Guid ReplacedObjectTypeGuid { get; }
    }
}
