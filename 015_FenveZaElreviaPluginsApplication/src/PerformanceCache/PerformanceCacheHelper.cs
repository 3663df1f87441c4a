/*
 * Reads the PerformanceCache attribute from a POU's signature and decides whether a signature may
 * be moved to the performance cache at all. GetAttrib by GUID first looks the signature up in the
 * language model, then reads the attribute from it. CanRunInCache applies the executable flag, the
 * POU kind, the hide attribute and the name exclusions in turn.
 */
using System;
using _3S.ElreVia.Core.LanguageModel;
using static _3S.ElreVia.Core.SystemInstances;
using System.Linq;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    public static class PerformanceCacheHelper
    {
        public const string PerformanceCacheAttribStr = "PerformanceCache";

        public static PerformanceCacheAttrib GetAttrib(int handle, Guid objectGuid)
        {
            IPreCompileContext lmCtx;
            // When no signature exists for the GUID, the result is None, not an exception.
            ISignature signature = LanguageModelMgr.FindSignature(objectGuid, out lmCtx);
            if (signature != null)
            {
                return GetAttrib(signature);
            }
            return PerformanceCacheAttrib.None;
        }
        
        public static PerformanceCacheAttrib GetAttrib(ISignature signature)
        {
            if (signature.HasAttribute(PerformanceCacheAttribStr))
            {
                PerformanceCacheAttrib attrib;
                string atttributeValue = signature.GetAttributeValue(PerformanceCacheAttribStr);
                // The attribute is present but has no value, as in a bare {attribute
                // 'PerformanceCache'}, so it gets Default.
                if (atttributeValue == string.Empty)
                {
                    return PerformanceCacheAttrib.Default;
                }
                else if (PerformanceCacheAttrib.TryParse(atttributeValue, out attrib))
                {
                    // A value that does not parse falls through and gives None, the same result as
                    // a missing attribute.
                    return attrib;
                }
            }
            return PerformanceCacheAttrib.None;
        }

        /// <summary>
        /// Name fragments, compared against the lowercased signature name, that keep a POU out of
        /// the cache; for example "__Init" contains "__" and is excluded.
        /// </summary>
        private static List<string> ExcludedSignatureNameContent = new List<string>() { "__", "linkdevicechangedetection" };
        public static bool CanRunInCache(ISignature3 signature)
        {
            // Executable signatures are refused before the POU kind is even checked.
            if (signature.GetFlag(SignatureFlag.Executable))
            {
                return false;
            }

            // Only functions & function blocks can be moved to the cache.
            switch (signature.POUType)
            {
                case Operator.FunctionBlock:
                case Operator.Function:
                case Operator.Method:
                case Operator.GlobalActionDocCode:
                case Operator.ActionDocCode:
                case Operator.ThreeSPlcFBCode:
                case Operator.AlertObjectSpec:
                    break;
                default:
                    return false;
            }

            // A signature with the hide attribute, or with a name containing any excluded
            // fragment, is refused even when its kind is allowed.
            if (!signature.HasAttribute("hide") &&
                !ExcludedSignatureNameContent.Any(n => signature.Name.ToLowerInvariant().Contains(n)))
            {
                return true;
            }
            return false;
        }
    }
}
