/*
 * Holds one candidate source axis for the clone dialog, with its device type already converted by
 * CloneAxisHelper to an axis type from 0 to 3, or -1 when unknown.
 */
using System;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.AutoCode;


namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport
{
  public class CloneableAxis : ICloneableAxis
  {
    public int Type { get; private set; }
    public string Name { get; }
#pragma warning disable CA1819
    public Guid ID { get; }
#pragma warning restore CA1819
    
    public CloneableAxis(int deviceType, string name, Guid id)
    {
      Type = CloneAxisHelper.GetAxisTypeFromDeviceType(deviceType);
      Name = name;
      ID = id;
    }
  }
}
