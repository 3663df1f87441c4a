using FenveZa.ElreVia.Comms;
// using FenveZa.Elrevia.CTCustomisation; (a namespace that exists nowhere; nothing of it is used)
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Online;

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    /// <summary>
    /// Static helpers shared by the immediate window; the stored editor state is process-wide, so
    /// only one window's state is kept at a time.
    /// </summary>
    internal static class HelperMethods
    {
        private static CommandHistory _textEditorCommandHistory;

        private static string _textEditorContent;

        private static IList<IVisualLineTransformer> _textEditorTransformers;

        /// <summary>
        /// Returns null when the watch expression is not an IExpression3 or no compile context or
        /// global scope exists for the application.
        /// </summary>
        public static IVariable GetVariable(IVarRef varRef)
        {
            if (!(varRef.WatchExpression is IExpression3 expression))
            {
                return null;
            }

            ICompileContext compileContext = _3S.ElreVia.Core.SystemInstances.LanguageModelMgr.GetCompileContext(varRef.ApplicationGuid);
            if (compileContext == null)
            {
                return null;
            }

            IScope globalIScope = compileContext.CreateGlobalIScope();
            if (globalIScope == null)
            {
                return null;
            }

            return expression.GetVariable(globalIScope);
        }

        public static IParameterValueManager GetApplicationParameterValueManager(IOnlineApplication application)
        {
            try
            {
                // Any failure here, including a missing primary project or object, yields null
                // instead of an exception.
                var objectInfo = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, application.ApplicationGuid);
                return GetApplicationParameterValueManager(objectInfo.Object as IApplicationObject);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Returns null for applications that are not ICTApplication; other failures throw
        /// InvalidOperationException.
        /// </summary>
        public static IParameterValueManager GetApplicationParameterValueManager(IApplicationObject application)
        {
            if (application is ICTApplication applicationObject)
            {
                if (applicationObject.ApplicationType == CTProgramImageType.PIC_DEVELOPMENT)
                {
                    IOnlineApplication onlineApp = _3S.ElreVia.Core.SystemInstances.OnlineMgr.GetApplication(application.ApplicationGuid);

                    if (onlineApp is IParameterValueManagerProvider parameterValueManager)
                    {
                        return parameterValueManager.GetParameterValueManager();
                    }
                    else
                    {
                        throw new System.InvalidOperationException("DUP Online Application no longer supports the IParameterValueManagerProvider interface.");
                    }
                }
                else
                {
                    INgaOnlineService ngaOnline = GetNgaOnlineService(application);
                    if (null == ngaOnline)
                    {
                        throw new System.InvalidOperationException("Can not obtain an online service for non ct application");
                    }
                    IParameterValueManager paramMan = ngaOnline.GetParameterValueManager();
                    if (null == paramMan)
                    {
                        throw new System.InvalidOperationException("Can not obtain an parameter manager for ct application");
                    }
                    // The service is disconnected before the manager is returned, so the caller
                    // gets the manager without a live connection from this method.
                    ngaOnline.Disconnect();
                    return paramMan;
                }
            }

            return null;
        }


        /// <summary>
        /// Throws rather than returning null when no device object sits above the application or
        /// the connection fails.
        /// </summary>
        public static INgaOnlineService GetNgaOnlineService(IApplicationObject application)
        {
            INgaOnlineService ngaOnline = ComponentManager.Singleton.CreateInstance<INgaOnlineService>(ObjectGuids.Mcs.NgaOnlineService);

            var ctDevice =  ProjectHelper.FindObjectAbove<IDeviceObject>(application);
            if (ctDevice != null && ngaOnline.Connect(ctDevice.CommunicationSettings.Address))
            {
                return ngaOnline;
            }
            else
            {
                throw new System.InvalidOperationException("Can not obtain a NGA service");
            }
        }

        // The Drive3 manager no longer separate parameters into Boolean and Word types, all these parameters are returned with the type Word.
        // This method checks that the expression would have been one of these parameters if the types were separated, as the immediate window only
        // allows the formatting of these parameters specified in the V1 firmware documentation.
        public static bool IsDriveParameter(ICompoAccessExpression expression)
        {
            return TryParseDriveParameter(expression, out _, out _);
        }

        // The Drive3 manager no longer separate parameters into Boolean and Word types, all these parameters are returned with the type Word.
        // This method checks that the expression would have been one of these parameters if the types were separated, as the immediate window only
        // allows the formatting of these parameters specified in the V1 firmware documentation.
        public static bool IsPlcRegister(ICompoAccessExpression expression)
        {
            return TryParsePlcRegister(expression, out _, out _);
        }

        // The AvalonEdit control does not have a proper undo history, this method restores the stored state of the immediate window's text editor.
        public static void RestoreImmediateWindowState(TextEditor textEditor, ref CommandHistory history)
        {
            // A null stored history leaves the caller's history unchanged.
            if (_textEditorCommandHistory != null)
            {
                history = _textEditorCommandHistory;
            }

            // Restoring consumes the stored state; a second restore without a new store sets the
            // text to null and leaves no transformers.
            textEditor.Text = _textEditorContent;
            // Existing transformers are cleared first so restored ones are not added twice.
            textEditor.TextArea.TextView.LineTransformers.Clear();
            if (_textEditorTransformers != null)
            {
                foreach (IVisualLineTransformer transformer in _textEditorTransformers)
                {
                    textEditor.TextArea.TextView.LineTransformers.Add(transformer);
                }
            }

            _textEditorCommandHistory = null;
            _textEditorContent = null;
            _textEditorTransformers = null;
        }

        // The AvalonEdit control does not have a proper undo history, this method stores the current state of the immediate window's text editor.
        public static void StoreImmediateWindowState(TextEditor textEditor, CommandHistory history)
        {
            _textEditorCommandHistory = history;
            _textEditorContent = textEditor.Text;
            // Keeps a copy of the transformer collection, so the restore step can clear the live
            // collection and re-add the stored transformers into the same editor.
            _textEditorTransformers = textEditor.TextArea.TextView.LineTransformers.ToList();
        }

        /// <summary>
        /// Accepts a left side whose last dotted segment is "m" plus two digits and a right side of
        /// "p" plus three digits, case-insensitive; for example "X.M05" and "P012" give menu 5,
        /// parameter 12.
        /// </summary>
        public static bool TryParseDriveParameter(ICompoAccessExpression expression, out int menu, out int parameter)
        {
            // Outputs stay -1 on every failed path.
            menu = -1;
            parameter = -1;

            if (expression == null)
            {
                return false;
            }

            try
            {
                // Only the last segment of a dotted left side is checked, so any prefix is
                // ignored.
                string[] tables = expression.Left.ToString().ToLowerInvariant().Split('.');
                string table = tables.Last();
                string slot = expression.Right.ToString().ToLowerInvariant();

                if (table.Length != 3 || table[0] != 'm' ||
                    slot.Length != 4 || slot[0] != 'p')
                {
                    return false;
                }

                // int.TryParse also accepts a leading sign or whitespace in these digit slots.
                bool res = int.TryParse(table.Substring(1, 2), out menu);
                if (!res)
                {
                    return false;
                }

                res = int.TryParse(slot.Substring(1, 3), out parameter);
                if (!res)
                {
                    menu = -1;
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts a left side of "_" plus a letter from p to y and a right side "p" plus a number
        /// 0 to 99; the letter maps to menu 70 to 79, for example "_R" and "P005" give menu 72,
        /// parameter 5.
        /// </summary>
        public static bool TryParsePlcRegister(ICompoAccessExpression expression, out int menu, out int parameter)
        {
            menu = -1;
            parameter = -1;

            if (expression == null)
            {
                return false;
            }

            try
            {
                string[] tables = expression.Left.ToString().ToLowerInvariant().Split('.');
                string table = tables.Last();
                string slot = expression.Right.ToString().ToLowerInvariant();

                if (table.Length != 2 || table[0] != '_' || table[1] < 'p' || table[1] > 'y' ||
                    slot.Length != 4 || slot[0] != 'p')
                {
                    return false;
                }

                bool res = int.TryParse(slot.Substring(1, 3), out parameter);
                // Register numbers outside 0 to 99 are rejected even though three digits are
                // parsed.
                if (!res || !MathHelper.WithinRange(parameter, 0, 99))
                {
                    parameter = -1;
                    return false;
                }

                switch (table)
                {
                    case ("_p"):
                        menu = 70;
                        break;
                    case ("_q"):
                        menu = 71;
                        break;
                    case ("_r"):
                        menu = 72;
                        break;
                    case ("_s"):
                        menu = 73;
                        break;
                    case ("_t"):
                        menu = 74;
                        break;
                    case ("_u"):
                        menu = 75;
                        break;
                    case ("_v"):
                        menu = 76;
                        break;
                    case ("_w"):
                        menu = 77;
                        break;
                    case ("_x"):
                        menu = 78;
                        break;
                    case ("_y"):
                        menu = 79;
                        break;
                    // Unreachable after the range check above, but it keeps both outputs at -1.
                    default:
                        parameter = -1;
                        return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
