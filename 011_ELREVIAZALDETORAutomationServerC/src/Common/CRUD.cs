/*
 * Bit flags for create, read, update and delete in one byte; All sets every bit.
 */
using System;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    [Flags]
    [JsonConverter(typeof(CrudConverter))]
    public enum CRUD : byte
    {
        None   = 0,
        Create = 1 << 0,
        Read   = 1 << 1,
        Update = 1 << 2,
        Delete = 1 << 3,
        All  = 0xFF
    }
}
