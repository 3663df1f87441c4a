/*
 * A network project object that exposes only a read-only description.
 */
using _3S.ElreVia.Core.Objects;
using System;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Networks
{
    public interface ILinkNetwork : IObject
    {
        String Description { get; }
    }
}
