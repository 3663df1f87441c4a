/*
 * Chooses an icon for an identifier. Variables get one of three embedded resource icons based on
 * their input or in-out flag. Signatures get the icon of the object that declares them, found by
 * resolving which project owns that object. Missing data yields null rather than an exception;
 * only a null identifier throws.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal static class IconHelper
    {
        internal static Icon GetIcon(IIdentifierInfo iii)
        {
            if (iii == null)
            {
                throw new ArgumentNullException("iii");
            }

            // The variable flag is tested first, so an identifier flagged as both variable and
            // signature gets the variable icon.
            if ((iii.Flags & UniversalIdentifierInfoFlags.Variable) != 0)
            {
                return GetIcon(iii.Variable);
            }
            else if ((iii.Flags & UniversalIdentifierInfoFlags.Signature) != 0)
            {
                return GetIcon(iii.Signature);
            }
            // With neither flag set there is no icon.
            return null;
        }

        private static Icon GetIcon(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }

            IPreCompileContext pcc;
            // Only the out context is used; its LibraryPath tells which project holds the
            // signature's object.
            APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);

            if (pcc == null)
                return null;

            // Stays -1 when no loaded project's Id matches the library path.
            int refProjectHandle = -1;

            string stLib = pcc.LibraryPath;
            // A null or empty library path means the object belongs to the primary project.
            if (stLib == null
                || stLib.Length == 0) // must be the primary project
            {
                refProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            else // must be one of the locked projects (library!)
            {
                IProject[] projects = APEnvironment.Engine.Projects.Projects;
                System.Diagnostics.Debug.Assert(projects != null);
                foreach (IProject prj in projects)
                {
                    // Ids are compared case-insensitively, and the first match wins.
                    if (String.Compare(prj.Id, stLib, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // found project providing the statement list
                        refProjectHandle = prj.Handle;
                        break;
                    }
                }
            }

            try
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(refProjectHandle, signature.ObjectGuid);
                System.Diagnostics.Debug.Assert(stub != null);
                // Asks with false first and retries with true only when that gives no icon.
                Icon icon = APEnvironment.Engine.Frame.GetIconForObject(stub, false);
                if (icon == null)
                {
                    icon = APEnvironment.Engine.Frame.GetIconForObject(stub, true);
                }
                return icon;
            }
            catch // when async access may be blocked
            {
                // Any exception during the lookup yields no icon.
                return null;
            }
        }

        private static Icon GetIcon(IVariable variable)
        {
            if (variable == null)
            {
                return null;
            }

            // Input takes precedence over in-out; every other variable, outputs included, gets the
            // plain variable icon.
            if (variable.GetFlag(VarFlag.VarInput))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarInputSmall.ico");

            }
            else if (variable.GetFlag(VarFlag.VarInOut))
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarInOutSmall.ico");
            }
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(IconHelper), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");
        }
    }
}
