/*
 * Turns the stored file transfer settings into a structured-text fragment that calls the client's
 * FileTransferManager. The abstract base holds the settings and builds each call argument. It tags
 * expressions with source-position markers and emits type assertions for the feedback variables.
 * When property support is active, it routes those variables through declared FB variables taken
 * in turn from the generation data. Provide wraps the initialization lines and the call in
 * implicit on/off markers, and the concrete provider picks RequestTransfer or RequestTransfer2 by
 * profile version.
 */
using System;
using System.Collections;
using System.Text;
using _3S.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
// using PELTELOR.ElreVia.VisualElemRepository.Profiles.UpdateMgr; (a namespace of 071 that is not in its build; nothing of it is used here)
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    internal abstract class FileTransferInputActionLanguageModelProviderBase : IFileTransferInputActionLanguageModelProvider
    {
        protected TransferDirection TransferDirection { get; }

        protected IInputCodeGenerationData InputCodeGenerationData { get; }
        protected string PlcObjectName { get; }
        protected string ControlFlags { get; }
        protected string TransferActiveVar { get; }
        protected string TransferSuccessfulVar { get; }
        protected string ErrorCodeVar { get; }

        /// <summary>
        /// The enumerator over declared FB variables is opened here only when the data implements
        /// IInputCodeGenerationData6 and lists them; otherwise it stays null. It is created once
        /// and never reset, so each declared variable is handed out only once per instance.
        /// </summary>
        public FileTransferInputActionLanguageModelProviderBase(TransferDirection direction, 
            IInputCodeGenerationData data, string plcObjName, 
            string controlFlags, string transferActiveVar, string transferSuccessfulVar, string errorCodeVar
        )
        {
            TransferDirection = direction;
            InputCodeGenerationData = data;
            _declaredFbVariablesEnumerator = (InputCodeGenerationData as IInputCodeGenerationData6)?.DeclaredFbVariables?.GetEnumerator();
            PlcObjectName = plcObjName;
            ControlFlags = controlFlags;
            TransferActiveVar = transferActiveVar;
            TransferSuccessfulVar = transferSuccessfulVar;
            ErrorCodeVar = errorCodeVar;
        }

        /// <summary>
        /// The parameter generators append assertion and property-info lines to
        /// sbVariableInitializations while the call is built. The call must therefore be generated
        /// before those lines are copied out. The result is: implicit on, the initialization lines,
        /// the call, implicit off.
        /// </summary>
        public string Provide()
        {
			var sbVariableInitializations = new StringBuilder();
            string callCodeInitDecl = GenerateRequestTransferCall(sbVariableInitializations);

            var mainExpr = new StringBuilder();
            mainExpr.AppendLine("{implicit on}");
            mainExpr.Append(sbVariableInitializations);
            mainExpr.AppendLine(callCodeInitDecl);
            mainExpr.AppendLine("{implicit off}");
            return mainExpr.ToString();
        }

        protected abstract string GenerateRequestTransferCall(StringBuilder sbVariableInitializations);

        /// <summary>
        /// Puts a source-position marker for PlcObjectName in front of the name. A blank name falls
        /// back to the empty literal '' so the argument is never missing.
        /// </summary>
        protected string GeneratePlcObjectNameParamter()
        {
            return GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName) + (String.IsNullOrWhiteSpace(PlcObjectName) ? "''" : PlcObjectName);
        }

        /// <summary>
        /// With no variable set it passes VisuElems.NULL. Without property support it emits a BOOL
        /// assertion and passes ADR of the expression itself. With property support it binds the
        /// expression to the next declared FB variable through __PROPERTYINFO and passes that
        /// variable's address. If no declared variable remains, nothing is emitted and NULL is
        /// passed.
        /// </summary>
        protected string GenerateOptTransferActiveParameter(StringBuilder sbVariableInitializations)
        {
            if (!String.IsNullOrEmpty(TransferActiveVar))
            {
                string sourcePosition = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.TransferActiveVar);
                string expressionCheckType = sourcePosition + $"{{assert(hastype(variable:{TransferActiveVar}, BOOL), '{Strings.FileTransferActiveVar_TypeError}')}}";
                string expression = sourcePosition + TransferActiveVar;
                if (PropertySupportActive)
                {
                    var var = GetNextDeclaredFbVariable();
                    if (var != null)
                    {
                        sbVariableInitializations.AppendLine(expressionCheckType);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(expression, var.VariableNames[0]));
                        return $"ADR({var.VariableNames[0]})";
                    }
                }
                else
                {
                    sbVariableInitializations.AppendLine(expressionCheckType);
                    return $"ADR({expression})";
                }
            }
            return "VisuElems.NULL";
        }

        /// <summary>
        /// Same scheme as the transfer-active parameter, with its own source position and a BOOL
        /// assertion.
        /// </summary>
        protected string GenerateOptTransferSuccessfulParameter(StringBuilder sbVariableInitializations)
        {
            if (!String.IsNullOrEmpty(TransferSuccessfulVar))
            {
                string sourcePosition = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.TransferSuccesfulVar);
                string expression = sourcePosition + TransferSuccessfulVar;
                string expressionCheckType = sourcePosition + $"{{assert(hastype(variable:{TransferSuccessfulVar}, BOOL), '{Strings.FileTransferSuccessfulVar_TypeError}')}}";
                if (PropertySupportActive)
                {
                    var var = GetNextDeclaredFbVariable();
                    if (var != null)
                    {
                        sbVariableInitializations.AppendLine(expressionCheckType);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(expression, var.VariableNames[0]));
                        return $"ADR({var.VariableNames[0]})";
                    }
                }
                else
                {
                    sbVariableInitializations.AppendLine(expressionCheckType);
                    return $"ADR({expression})";
                }
            }
            return "VisuElems.NULL";
        }

        /// <summary>
        /// Same scheme again, but the assertion accepts any of twelve integer and bit-string types,
        /// from BYTE to ULINT.
        /// </summary>
        protected string GenerateOptErrorCodeParameter(StringBuilder sbVariableInitializations)
        {
            if (!String.IsNullOrEmpty(ErrorCodeVar))
            {
                string sourcePosition = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.ErrorCodeVar);
                string expression = sourcePosition + ErrorCodeVar;
                string expressionCheckType = sourcePosition + $"{{assert(hastype(variable:{ErrorCodeVar}, BYTE) OR hastype(variable:{ErrorCodeVar}, WORD) OR hastype(variable:{ErrorCodeVar}, DWORD) OR hastype(variable:{ErrorCodeVar}, LWORD) OR hastype(variable:{ErrorCodeVar}, SINT) OR hastype(variable:{ErrorCodeVar}, USINT) OR hastype(variable:{ErrorCodeVar}, INT) OR hastype(variable:{ErrorCodeVar}, UINT) OR hastype(variable:{ErrorCodeVar}, DINT) OR hastype(variable:{ErrorCodeVar}, UDINT) OR hastype(variable:{ErrorCodeVar}, LINT) OR hastype(variable:{ErrorCodeVar}, ULINT), '{Strings.FileTransferErrorCodeVar_TypeError}')}}";
                if (PropertySupportActive)
                {
                    var var = GetNextDeclaredFbVariable();
                    if (var != null)
                    {
                        sbVariableInitializations.AppendLine(expressionCheckType);
                        sbVariableInitializations.AppendLine(GetPropertyInfoExpression(expression, var.VariableNames[0]));
                        return $"ADR({var.VariableNames[0]})";
                    }
                }
                else
                {
                    sbVariableInitializations.AppendLine(expressionCheckType);
                    return $"ADR({expression})";
                }
            }
            return "VisuElems.NULL";
        }

        /// <summary>
        /// Passes the error code variable's type through __TYPEOF, or TYPE_NONE when no variable is
        /// set. No source marker is added here.
        /// </summary>
        protected string GenerateErrorCodeTypeParameter()
        {
            if (!String.IsNullOrEmpty(ErrorCodeVar))
            {
                return $"__TYPEOF({ErrorCodeVar})";
            }
            return "__SYSTEM.TYPE_CLASS.TYPE_NONE";
        }

        /// <summary>
        /// Empty control flags become 0. Any other text is inserted as written, after its
        /// source-position marker.
        /// </summary>
        protected string GenerateControlFlagsParameter()
        {
            return GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.ControlFlags) + (String.IsNullOrEmpty(ControlFlags) ? "0" : ControlFlags);
        }

        /// <summary>
        /// Returns null when there is no enumerator or it is exhausted. With a null enumerator, the
        /// ?. yields null, ?? true turns that into true, and the method returns early.
        /// </summary>
        protected IVariableToDeclare GetNextDeclaredFbVariable()
        {
            if (!_declaredFbVariablesEnumerator?.MoveNext() ?? true)
            {
                return null;
            }
            return _declaredFbVariablesEnumerator.Current as IVariableToDeclare;
        }

        /// <summary>
        /// Builds a {p N} marker, where N is the base position ORed with the PositionId. Example:
        /// base 4096 and an id value of 3 give {p 4099}. The action side recovers the id with mask
        /// 0x3F, which works while the base keeps its low six bits clear.
        /// </summary>
        protected static string GetSourcePosition(long basePosition, PositionId positionId)
        {
            return $"{{p {basePosition | (int)positionId}}}";
        }

        /// <summary>
        /// Same test as PropertySupportActive in FileTransferInputAction, evaluated again at each
        /// use.
        /// </summary>
        protected bool PropertySupportActive => 
            APEnvironment.VisualProfileMgr.ActiveProfile is IVisualizationProfile3 profile && 
            profile.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) && OptionHelper.GeneralPropertySupport;

        /// <summary>
        /// Produces one statement that binds the source expression to the target variable, ending
        /// in a semicolon.
        /// </summary>
        protected static string GetPropertyInfoExpression(string sourceExpression, string targetVar)
        {
            return $"__PROPERTYINFO({sourceExpression}, {targetVar});";
        }

        private readonly IEnumerator _declaredFbVariablesEnumerator;
    }
    
    internal class FileTransferInputActionLanguageModelProvider : FileTransferInputActionLanguageModelProviderBase
    {
        public FileTransferInputActionLanguageModelProvider(
            TransferDirection direction, 
            IInputCodeGenerationData data, 
            string plcObjName, 
            string controlFlags, 
            string transferActiveVar, 
            string transferSuccessfulVar, 
            string errorCodeVar
        ) 
            : base(direction, data, plcObjName, controlFlags, transferActiveVar, transferSuccessfulVar, errorCodeVar)
        {
        }

        /// <summary>
        /// The three feedback parameters are built first; each may take a declared FB variable and
        /// append initialization lines. The error code type and control flags follow. From
        /// GE_V35_12, the code calls RequestTransfer2 with a separate name address, a size and the
        /// control flags. Earlier profiles call RequestTransfer with the name passed directly and
        /// no control flags. Both calls pass '' and FALSE in fixed positions.
        /// </summary>
        protected override string GenerateRequestTransferCall(StringBuilder sbVariableInitializations)
        {
            string iecDirName = TransferDirection == TransferDirection.PlcToVisu ? "VisuElems.VisuEnumFileTransferDirection.PLC_TO_VISU" : "VisuElems.VisuEnumFileTransferDirection.VISU_TO_PLC";
            string optTransferActiveParam = GenerateOptTransferActiveParameter(sbVariableInitializations);
            string optTransferSuccesfulParam = GenerateOptTransferSuccessfulParameter(sbVariableInitializations);
            string errorCodeParam = GenerateOptErrorCodeParameter(sbVariableInitializations);
            string errorCoderType = GenerateErrorCodeTypeParameter();
            string controlFlagsParam = GenerateControlFlagsParameter();

            if (VisualizationProfileVersions.GE_V35_12)
            {
                string filenameAdrParam = GenerateAdrOfPlcObjectNameParameter(sbVariableInitializations);
                string filenameSizeParam = GenerateSizeOfPlcObjectNameParameter();
                return $"pClientData^.FileTransferManager.RequestTransfer2({iecDirName}, {filenameAdrParam}, {filenameSizeParam}, '', {optTransferActiveParam}, {optTransferSuccesfulParam}, {errorCodeParam}, {errorCoderType}, FALSE, {controlFlagsParam});\r\n";
            }
            else
            {
                string plcObjectParam = GeneratePlcObjectNameParamter();
                return $"pClientData^.FileTransferManager.RequestTransfer({iecDirName}, {plcObjectParam}, '', {optTransferActiveParam}, {optTransferSuccesfulParam}, {errorCodeParam}, {errorCoderType}, FALSE);\r\n";
            }
        }

        /// <summary>
        /// When IsStringLiteral accepts the name, the size is 0. Otherwise the size is SIZEOF of
        /// the name expression. Example: a variable sFile gives SIZEOF(sFile).
        /// </summary>
        private string GenerateSizeOfPlcObjectNameParameter()
        {
            if (FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
            {
                return "0";
            }
            return $"SIZEOF({PlcObjectName})";
        }

        private string GenerateAdrOfPlcObjectNameParameter(StringBuilder sbVariableInitializations)
        {
            var filenameString = GeneratePlcObjectNameParamter();
            if (!FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
            {
                string expressionCheckType = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName) + $"{{assert(hastype(variable:{PlcObjectName}, STRING), '{Strings.FileTransferActiveVar_TypeError}')}}";
                if (Utilities.GetCurrentVisuElemBaseVersion() >= new System.Version(3, 5, 18, 0))
                {
                    expressionCheckType = GetSourcePosition(InputCodeGenerationData.BasePosition, PositionId.PlcObjectName) + $"{{assert(hastype(variable:{PlcObjectName}, ANY_STRING), '{Strings.FileTransferFileNameVar_TypeError}')}}";
                }

                sbVariableInitializations.AppendLine(expressionCheckType);
            }
            if (PropertySupportActive)
            {
                var var = GetNextDeclaredFbVariable();
                System.Diagnostics.Debug.Assert(var != null, "declaredFbVariable != null");
                if (FileTransferInputActionUtilities.IsStringLiteral(PlcObjectName))
                {
                    sbVariableInitializations.AppendFormat("{0} := {1};", var.VariableNames[0], filenameString);
                    filenameString = var.VariableNames[0];
                    var = GetNextDeclaredFbVariable();
                    System.Diagnostics.Debug.Assert(var != null, "declaredFbVariable != null");
                }
                sbVariableInitializations.AppendLine(GetPropertyInfoExpression(filenameString, var.VariableNames[0]));
                filenameString = var.VariableNames[0];
            }
            return $"ADR({filenameString})";
        }
    }
}
