/*
 * Runs one line typed into the immediate window. Internal commands such as cls are handled
 * directly. Any other text is evaluated as an expression tree made of literals, component and
 * index accesses, operators, assignments and statement sequences. A named target is read or
 * written in one of two ways: as a drive parameter, addressed by an optional slot, a menu and a
 * parameter number through a parameter value manager, or as an online variable reference of a
 * logged-in application. Numeric results are narrowed to the smallest CLR type that holds them, so
 * later dynamic arithmetic and output see matching types. ProcessCommand stores the default
 * application before anything else, and it turns errors raised while processing into output
 * messages with a beep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
// using _3S.ElreVia.Core.Projects; (not in the host stand-in; nothing of it is used)
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.MachineControlStudio.Common.Helpers;
// using FenveZa.MachineControlStudio.Common.Types; (a namespace that exists nowhere; nothing of it is used)

namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    internal partial class CommandProcessor
    {
        #region Constant variables

        /// <summary>
        /// Number of seconds after which ReadOnlineVarRef stops retrying a read that still has no
        /// monitoring value and rethrows the exception.
        /// </summary>
        private const int CommandRetryLimit = 6;
        /// <summary>
        /// Flags for a target whose reads and writes both go through the parameter value manager
        /// instead of the online variable reference.
        /// </summary>
        private const VariableTypeFlags DriveParameterVariableType = VariableTypeFlags.DriveParameterRead | VariableTypeFlags.DriveParameterWrite;
        /// <summary>
        /// Adds PlcRegister to the drive flags. GetSlotMenuParameter checks PlcRegister first, so
        /// such a name is parsed as a register rather than as a drive parameter.
        /// </summary>
        private const VariableTypeFlags PlcRegisterVariableType = VariableTypeFlags.DriveParameterRead | VariableTypeFlags.DriveParameterWrite | VariableTypeFlags.PlcRegister;

        #endregion

        #region Private member variables

        /// <summary>
        /// Application used when an expression names none. ProcessCommand overwrites it on each
        /// call, and a value of Guid.Empty makes EvaluateExpression throw "Unable to determine
        /// application."
        /// </summary>
        private Guid _defaultApplication;
        /// <summary>
        /// Receives every success line, warning and error message, and it is the surface that the
        /// cls command clears.
        /// </summary>
        private OutputTextWriter _outputTextWriter;

        /// <summary>
        /// First words handled as internal commands. Input is lower-cased before the lookup, so
        /// "CLS" and "Cls" match too.
        /// </summary>
        private List<string> _supportedCommands = new List<string>() { "cls" };

        #endregion

        #region Constructor

        public CommandProcessor(OutputTextWriter outputWriter)
        {
            // The writer is stored as given and used by every output path in this class.
            _outputTextWriter = outputWriter;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs before each operator evaluates. A count of zero or less throws
        /// ArgumentOutOfRangeException. A count that differs from what the operator needs throws
        /// InvalidOperationException, which ProcessCommand reports with its message. An evaluated
        /// list whose length differs from the operand count throws NotSupportedException.
        /// </summary>
        private void CheckOperandLength(List<object> values, int operandCount, int expectedOperandCount)
        {
            if (operandCount <= 0)
            {
                throw new ArgumentOutOfRangeException("operandCount");
            }

            if (expectedOperandCount <= 0)
            {
                throw new ArgumentOutOfRangeException("expectedOperandCount");
            }

            if (operandCount != expectedOperandCount)
            {
                throw new InvalidOperationException("Incorrect number of operands");
            }

            if (operandCount != values.Count)
            {
                throw new NotSupportedException();
            }

            // Mixed runtime types only show a dialog and do not stop evaluation. For example,
            // sbyte 5 and short 300 give two distinct types, so the dialog appears, and afterwards
            // the method returns normally.
            if (values.Select(x => x.GetType()).Distinct().Count() != 1)
            {
                var typeConversionMessageDialog = new TypeConversionMessageDialog();
                Common.APEnvironment.MessageDialogManager.ShowDialog(typeConversionMessageDialog);
            }
        }

        /// <summary>
        /// Maps the runtime CLR numeric type to the matching IEC type class so the converter can
        /// print the value as a typed literal. The result is the literal text followed by the plain
        /// value in angle brackets, for example the SInt literal for sbyte 5 followed by "
        /// &lt;5&gt;". Only ExecuteExprement(IOperatorExpression) calls it, and only for non-bool
        /// results of And, Or, Xor and Not.
        /// </summary>
        private string ConvertToElreviaNumericalString(dynamic value)
        {
            IConverterToIEC converterForExport = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Min);
            TypeClass typeClass;

            // The checks follow the same widths that ShrinkNumberIntegral and ShrinkNumberDouble
            // produce, so any narrowed result lands in one of these branches.
            if (value is sbyte)
            {
                typeClass = TypeClass.SInt;
            }
            else if (value is byte)
            {
                typeClass = TypeClass.USInt;
            }
            else if (value is short)
            {
                typeClass = TypeClass.Int;
            }
            else if (value is ushort)
            {
                typeClass = TypeClass.UInt;
            }
            else if (value is int)
            {
                typeClass = TypeClass.DInt;
            }
            else if (value is uint)
            {
                typeClass = TypeClass.UDInt;
            }
            else if (value is long)
            {
                typeClass = TypeClass.LInt;
            }
            else if (value is ulong)
            {
                typeClass = TypeClass.ULInt;
            }
            else if (value is float)
            {
                typeClass = TypeClass.Real;
            }
            else if (value is double)
            {
                typeClass = TypeClass.LReal;
            }
            else
            {
                // Thrown for any other runtime type, such as bool or string.
                throw new ArgumentException(value);
            }

            return string.Format("{0} <{1}>", converterForExport.GetLiteralText(value, typeClass), value);
        }

        /// <summary>
        /// Handles an assignment. The target must be a component access or an index access. The
        /// right-hand side is evaluated first, and the value is then written either to the drive
        /// parameter or through ELREVIA, depending on the target's flags. Returns the value that
        /// was written.
        /// </summary>
        private object EvaluateExprement(IAssignmentExpression exprement)
        {
            // Only these two left-hand shapes are accepted. Anything else, such as a literal or an
            // operator on the left, leaves lValue null and is rejected below.
            ICompoAccessExpression compoAccessExpression = exprement.LValue as ICompoAccessExpression;
            IIndexAccessExpression indexAccessExpression = exprement.LValue as IIndexAccessExpression;
            IExpression lValue = null;

            if (compoAccessExpression != null)
            {
                lValue = compoAccessExpression;
            }
            else if (indexAccessExpression != null)
            {
                lValue = indexAccessExpression;
            }

            if (lValue == null)
            {
                throw new ImmediateWindowExecutionException("You can only assign values to objects defined in or accessible from your project.");
            }

            IOnlineApplication onlineApplication;
            IVarRef varRef;
            IOnlineVarRef onlineVarRef;

            // The target is resolved before the right-hand side. An unknown application or one
            // that is not logged in fails here first. onlineVarRef may come back null, which later
            // marks the target as a PLC register or a drive parameter rather than an online
            // variable.
            this.EvaluateExpression(lValue.ToString(), out onlineApplication, out varRef, out onlineVarRef);

            dynamic value = null;

            // Every failure while evaluating the right-hand side, whatever its type, is replaced
            // with this one message.
            try
            {
                value = this.EvaluateReadExprement(exprement.RValue);
            }
            catch
            {
                throw new ImmediateWindowExecutionException("You can only assign literal values or values from other variables defined in your applications.");
            }

            VariableTypeFlags variableFlags;
            IVariable variable;
            bool parsedParameter;

            // The flags chosen here decide which write branch runs. The drive-parameter branch
            // takes priority over the online write.
            this.GetVariableAndVariableType(onlineVarRef, varRef, lValue, out variableFlags, out variable, out parsedParameter);

            if (variableFlags.HasFlag(VariableTypeFlags.DriveParameterWrite))
            {
                int? slot;
                int menu;
                int parameter;
                // setAccess true makes an attribute-described variable take its slot, menu and
                // parameter from set_access rather than get_access.
                this.GetSlotMenuParameter(variable, variableFlags, lValue, parsedParameter, true, out slot, out menu, out parameter);

                // The current value is read first. This provides the parameter's data type, which
                // selects the field to fill, and the ParameterWithType object that is changed and
                // sent back by WriteValue.
                var readParameter = this.ReadParameterValue(onlineApplication, slot, menu, parameter);

                try
                {
                    // value is dynamic, so each cast is bound at run time. A cast the runtime
                    // cannot make, such as a number to bool, raises RuntimeBinderException, which
                    // is rethrown below as a conversion error.
                    switch (readParameter.ValueAndStatus.Value.DataType)
                    {
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_BOOLEAN:
                            readParameter.ValueAndStatus.Value.BOOLEANData = (bool)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_DINT:
                            readParameter.ValueAndStatus.Value.INTData = (sbyte)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_UDINT:
                            readParameter.ValueAndStatus.Value.UINTData = (byte)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_INT:
                            readParameter.ValueAndStatus.Value.INTData = (short)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_UINT:
                            readParameter.ValueAndStatus.Value.UINTData = (ushort)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LINT4:
                            readParameter.ValueAndStatus.Value.INTData = (int)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_ULINT4:
                            readParameter.ValueAndStatus.Value.UINTData = (uint)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LINT:
                            readParameter.ValueAndStatus.Value.INT64Data = (long)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_ULINT:
                            readParameter.ValueAndStatus.Value.UINT64Data = (ulong)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_REAL:
                            readParameter.ValueAndStatus.Value.SINGLEData = (float)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LREAL:
                            readParameter.ValueAndStatus.Value.DOUBLEData = (double)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_STRING_ID:
                            readParameter.ValueAndStatus.Value.STRING_IDData = (int)value;
                            break;
                        case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_STRING:
                            readParameter.ValueAndStatus.Value.STRINGData = (string)value;
                            break;
                        default:
                            throw new ImmediateWindowExecutionException("The parameter requested is of an unrecognised data type.");
                    }
                }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
                {
                    throw new ImmediateWindowConversionException(string.Format("Unable to assign value to object. Please ensure that the data types are correct. (Error: {0})", ex.Message));
                }

                // This call throws when the application exposes no parameter value manager.
                var parameterValueManager = this.GetParameterValueManager(onlineApplication);

                // The slot overload is used only when the slot came from a set_access attribute.
                // Register and parsed-name targets leave slot null.
                var result = slot.HasValue ? parameterValueManager.WriteValue(slot.Value, menu, parameter, readParameter) : parameterValueManager.WriteValue(menu, parameter, readParameter);

                // Unlike a read, a write accepts only PAT_SUCCESS. Any other status, including the
                // converted and clamped ones, is an error.
                if (result != T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS)
                {
                    throw new ImmediateWindowExecutionException(string.Format(
                        "The parameter did not write successfully to the device (return status: {0})",
                        result));
                }
            }
            else if (variableFlags.HasFlag(VariableTypeFlags.ElreviaWrite))
            {
                // An assignment to PreparedValue that cannot convert the value raises
                // FormatException, which is reported as a conversion error.
                try
                {
                    if (onlineVarRef != null)
                    {
                        onlineVarRef.PreparedValue = value;
                    }
                    else
                    {
                        // This exception is not a FormatException, so it passes through the catch
                        // below unchanged.
                        throw new ImmediateWindowExecutionException("Unable to correct identify object requested.");
                    }
                }
                catch (FormatException)
                {
                    throw new ImmediateWindowConversionException("Unable to assign value to object. Please ensure that the data types are correct.");
                }

                // The prepared value is sent to the device only here, in a single-element batch.
                onlineApplication.WriteVariables(new IOnlineVarRef[] { onlineVarRef });
            }
            else
            {
                // Neither write flag is set. For example, a variable with a readuserparameter
                // get_access attribute and no set_access gets only read flags from
                // GetVariableType.
                throw new ImmediateWindowExecutionException(string.Format("<{0}> is read-only and cannot be written to.", exprement.LValue.ToString()));
            }

            // Returns the right-hand value as evaluated, not a value read back from the device
            // after the write.
            return value;
        }

        /// <summary>
        /// Reads a component access. variable is set only when the target was looked up as a
        /// declared variable. For a PLC register or a drive parameter parsed from the name, it
        /// stays null.
        /// </summary>
        private object EvaluateExprement(ICompoAccessExpression exprement, out IVariable variable)
        {
            IOnlineApplication onlineApplication;
            IVarRef varRef;
            IOnlineVarRef onlineVarRef;

            this.EvaluateExpression(exprement.ToString(), out onlineApplication, out varRef, out onlineVarRef);

            VariableTypeFlags variableType;
            bool parsedParameter;
            this.GetVariableAndVariableType(onlineVarRef, varRef, exprement, out variableType, out variable, out parsedParameter);

            if (variableType.HasFlag(VariableTypeFlags.DriveParameterRead))
            {
                int? slot;
                int menu, parameter;
                // setAccess false makes an attribute-described variable use its get_access
                // attribute for the address.
                this.GetSlotMenuParameter(variable, variableType, exprement, parsedParameter, false, out slot, out menu, out parameter);

                var readParameter = this.ReadParameterValue(onlineApplication, slot, menu, parameter);

                // Each access data type returns the field that holds it, so the boxed result keeps
                // the device's width rather than being narrowed.
                switch (readParameter.ValueAndStatus.Value.DataType)
                {
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_BOOLEAN:
                        return readParameter.ValueAndStatus.Value.BOOLEANData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_DINT:
                        return readParameter.ValueAndStatus.Value.INTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_UDINT:
                        return readParameter.ValueAndStatus.Value.UINTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_INT:
                        return readParameter.ValueAndStatus.Value.INTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_UINT:
                        return readParameter.ValueAndStatus.Value.UINTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LINT4:
                        return readParameter.ValueAndStatus.Value.INTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_ULINT4:
                        return readParameter.ValueAndStatus.Value.UINTData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LINT:
                        return readParameter.ValueAndStatus.Value.INT64Data;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_ULINT:
                        return readParameter.ValueAndStatus.Value.UINT64Data;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_REAL:
                        return readParameter.ValueAndStatus.Value.SINGLEData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_LREAL:
                        return readParameter.ValueAndStatus.Value.DOUBLEData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_STRING_ID:
                        return readParameter.ValueAndStatus.Value.STRING_IDData;
                    case ParameterValue.T_PARAMETER_ACCESS_DATA.PAT_STRING:
                        return readParameter.ValueAndStatus.Value.STRINGData;
                    default:
                        throw new ImmediateWindowExecutionException("The value specified is of an invalid data type.");
                }
            }
            else
            {
                // Used for every variable without DriveParameterRead. A null onlineVarRef yields
                // null here.
                return this.ReadOnlineVarRef(onlineVarRef);
            }
        }

        /// <summary>
        /// Index accesses always read through the online variable reference and never through the
        /// parameter value manager.
        /// </summary>
        private object EvaluateExprement(IIndexAccessExpression exprement)
        {
            IOnlineApplication onlineApplication;
            IVarRef varRef;
            IOnlineVarRef onlineVarRef;

            this.EvaluateExpression(exprement.ToString(), out onlineApplication, out varRef, out onlineVarRef);

            // A null onlineVarRef gives a null result, which the caller then calls ToString on.
            return this.ReadOnlineVarRef(onlineVarRef);
        }

        /// <summary>
        /// Numeric literals are narrowed so they combine with device values of similar width. For
        /// example, 300 becomes short and 2.5 becomes float 2.5. Literal kinds not listed here
        /// yield null.
        /// </summary>
        private object EvaluateExprement(ILiteralExpression exprement)
        {
            switch (exprement.LiteralValue.KindOf)
            {
                case KindOfLiteral.klBool:
                    return exprement.LiteralValue.Bool;
                case KindOfLiteral.klFloat:
                    return this.ShrinkNumberDouble(exprement.LiteralValue.Float);
                case KindOfLiteral.klSigned:
                    // The long is widened to double for the narrowing call. Integers beyond about
                    // 2^53 lose precision in this step.
                    return this.ShrinkNumberIntegral(exprement.LiteralValue.SignedLong);
                case KindOfLiteral.klString:
                    return exprement.LiteralValue.String;
                case KindOfLiteral.klUnsigned:
                    return this.ShrinkNumberIntegral(exprement.LiteralValue.UnsignedLong);
                default:
                    return null;
            }
        }

        /// <summary>
        /// isRoot only controls the warning dialog. Operands go through EvaluateReadExprement,
        /// which passes true, so a nested operator expression shows the dialog again.
        /// </summary>
        private dynamic EvaluateExprement(IOperatorExpression exprement, bool isRoot)
        {
            if (isRoot)
            {
                var operatorWarningMessageDialog = new OperatorWarningMessageDialog();
                Common.APEnvironment.MessageDialogManager.ShowDialog(operatorWarningMessageDialog);
            }

            // All operands are evaluated left to right before the operator code is examined. Any
            // failure, such as an application that is not logged in, becomes the generic message
            // below.
            var operandValues = new List<dynamic>();

            foreach (var operand in exprement.Operands)
            {
                try
                {
                    operandValues.Add(this.EvaluateReadExprement(operand));
                }
                catch
                {
                    throw new ImmediateWindowExecutionException("One or more values specified is not a valid.");
                }
            }

            // Operators bind at run time on the narrowed operand types, and C# promotes small
            // integers to int. For example, sbyte 100 + sbyte 100 gives int 200, and
            // ShrinkNumberDouble turns that into byte 200.
            try
            {
                switch (exprement.Code)
                {
                    #region Calculation Operators

                    case Operator.Add:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // Two strings concatenate into a string, and ShrinkNumberDouble then
                            // cannot bind it. That raises RuntimeBinderException, which is turned
                            // into InvalidOperationException below.
                            return this.ShrinkNumberDouble(operandValues[0] + operandValues[1]);
                        }
                    case Operator.Sub:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return this.ShrinkNumberDouble(operandValues[0] - operandValues[1]);
                        }
                    case Operator.Mul:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return this.ShrinkNumberDouble(operandValues[0] * operandValues[1]);
                        }
                    case Operator.Div:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // Integer operands use integer division, so 7 / 2 gives int 3 and then
                            // sbyte 3. Integer division by zero throws DivideByZeroException,
                            // which ProcessCommand reports.
                            return this.ShrinkNumberDouble(operandValues[0] / operandValues[1]);
                        }
                    case Operator.Pow:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // Math.Pow always returns double, and whole results are narrowed
                            // again. For example, 2 ** 10 gives 1024.0 and then short 1024.
                            return this.ShrinkNumberDouble(Math.Pow(operandValues[0], operandValues[1]));
                        }

                    #endregion

                    #region Comparison Operators

                    case Operator.Eq:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // Comparison results are bool and are returned without narrowing.
                            // Operands of different numeric widths are promoted before the
                            // comparison, so sbyte 5 equals short 5.
                            return operandValues[0] == operandValues[1];
                        }
                    case Operator.Gt:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] > operandValues[1];
                        }
                    case Operator.GtEq:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] >= operandValues[1];
                        }
                    case Operator.Lt:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] < operandValues[1];
                        }
                    case Operator.LtEq:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] <= operandValues[1];
                        }
                    case Operator.NotEq:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] != operandValues[1];
                        }

                    #endregion

                    #region Logical Operators

                    case Operator.Mod:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // The remainder takes the sign of the dividend, so -7 mod 3 gives int
                            // -1 and then sbyte -1. An integer modulo by zero throws
                            // DivideByZeroException.
                            return this.ShrinkNumberDouble(operandValues[0] % operandValues[1]);
                        }

                    #endregion

                    #region Bitwise Operators

                    // Bitwise operators apply to integral or bool operands; a bool result is kept as
                    // it is. Other types raise RuntimeBinderException, which is rethrown as
                    // InvalidOperationException below.
                    case Operator.And:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // Only the first operand decides between logical and bitwise handling.
                            // A bool paired with a number has no & operator and fails at binding.
                            return operandValues[0] is bool ? operandValues[0] & operandValues[1] : this.ShrinkNumberDouble(operandValues[0] & operandValues[1]);
                        }
                    case Operator.Or:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] is bool ? operandValues[0] | operandValues[1] : this.ShrinkNumberDouble(operandValues[0] | operandValues[1]);
                        }
                    case Operator.Xor:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return operandValues[0] is bool ? operandValues[0] ^ operandValues[1] : this.ShrinkNumberDouble(operandValues[0] ^ operandValues[1]);
                        }
                    case Operator.Not:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            // ~ promotes to int first. For example, ~sbyte 5 gives int -6 and then
                            // sbyte -6, and ~byte 200 gives -201, which narrows to short.
                            return operandValues[0] is bool ? !operandValues[0] : this.ShrinkNumberDouble(~operandValues[0]);
                        }

                    #endregion

                    #region Functions

                    case Operator.Min:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            // The Math.Min overload is chosen at run time from the operand types.
                            // Mixed widths pick the wider overload, as with sbyte and short.
                            return this.ShrinkNumberDouble(Math.Min(operandValues[0], operandValues[1]));
                        }
                    case Operator.Max:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 2);
                            return this.ShrinkNumberDouble(Math.Max(operandValues[0], operandValues[1]));
                        }
                    case Operator.Limit:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 3);
                            // Operand 0 is the lower bound, operand 1 the value and operand 2 the
                            // upper bound. For example, LIMIT(0, 15, 10) gives Max(15, 0) = 15 and
                            // then Min(15, 10) = 10.
                            return this.ShrinkNumberDouble(Math.Min(Math.Max(operandValues[1], operandValues[0]), operandValues[2]));
                        }
                    case Operator.Abs:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            // Math.Abs of a type's minimum value throws OverflowException, for
                            // example sbyte -128. ProcessCommand reports it as an overflow.
                            return this.ShrinkNumberDouble(Math.Abs(operandValues[0]));
                        }
                    case Operator.Sqrt:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            // The result is double. Whole results narrow again, so Sqrt(16) gives
                            // 4.0 and then sbyte 4.
                            return this.ShrinkNumberDouble(Math.Sqrt(operandValues[0]));
                        }
                    case Operator.Ln:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Log(operandValues[0]));
                        }
                    case Operator.Log:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Log10(operandValues[0]));
                        }
                    case Operator.Exp:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Exp(operandValues[0]));
                        }
                    case Operator.Sin:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Sin(operandValues[0]));
                        }
                    case Operator.Asin:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Asin(operandValues[0]));
                        }
                    case Operator.Cos:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Cos(operandValues[0]));
                        }
                    case Operator.Acos:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Acos(operandValues[0]));
                        }
                    case Operator.Tan:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Tan(operandValues[0]));
                        }
                    case Operator.Atan:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            return this.ShrinkNumberDouble(Math.Atan(operandValues[0]));
                        }

                    #endregion

                    #region Association Operators

                    case Operator.Trunc:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            // The fraction is dropped toward zero, for example 2.7 becomes 2 and -2.7
                            // becomes -2, and Convert.ToInt32 throws OverflowException when the value
                            // is out of range.
                            return Convert.ToInt32(Math.Truncate(Convert.ToDouble(operandValues[0])));
                        }
                    case Operator.ToInt:
                        {
                            this.CheckOperandLength(operandValues, exprement.Operands.Length, 1);
                            // Convert.ToInt16 rounds a fraction to the nearest even number, so 2.5
                            // gives 2 and 3.5 gives 4. A value outside the short range throws
                            // OverflowException. The short result is not narrowed further.
                            return Convert.ToInt16(operandValues[0]);
                        }

                    #endregion

                    default:
                        // Operator codes without a case reach here and are reported with their
                        // code name.
                        throw new InvalidOperationException(string.Format("The '{0}' operator is not supported in the Immediate Window.", exprement.Code));
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                // Binding failures, such as adding two bools, are reported through
                // ProcessCommand's InvalidOperationException handler with the binder's message.
                throw new InvalidOperationException(ex.Message);
            }
        }

        private void EvaluateExprement(ISequenceStatement exprement)
        {
            // Statements run one by one and each writes its own output. An exception stops the
            // remaining statements, and earlier writes stay applied.
            foreach (IStatement statement in exprement.Statements)
            {
                this.ExecuteExprement(statement);
            }
        }

        private void EvaluateExpression(string expression, out IOnlineApplication onlineApplication, out IVarRef varRef, out IOnlineVarRef onlineVarRef)
        {
            // Set when the expression has no application prefix, so that the application path is
            // added in front of the expression before the variable lookup.
            bool usedDefaultApplication = false;
            onlineApplication = null;
            varRef = null;
            onlineVarRef = null;

            // Check the application context that expression belongs to...
            Guid applicationGuid = LanguageModelHelper.GetApplicationIdFromExpression(expression);
            if (applicationGuid == Guid.Empty)
            {
                applicationGuid = this._defaultApplication;
                usedDefaultApplication = true;
            }

            // Still empty means the expression named no application and none was set as default.
            if (applicationGuid == Guid.Empty)
            {
                throw new Exception("Unable to determine application.");
            }

            IApplicationObject applicationObject = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object as IApplicationObject;

            if (applicationObject == null)
            {
                throw new Exception("Unable to determine application.");
            }

            // Builds the prefix used by the variable lookup. For example, "Sim.Main" becomes
            // "Main", while a non-simulated application "Main" on a device named "Drive1" becomes
            // "Drive1.Main".
            string applicationName = ProjectHelper.GetApplicationName(applicationObject as IOnlineApplicationObject);
            // The test is on the lower-cased text, so "SIM." also matches. Substring(4) drops
            // exactly those four characters.
            if (applicationName.ToLowerInvariant().StartsWith("sim."))
            {
                applicationName = applicationName.Substring(4);
            }
            else
            {
                string deviceName = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, applicationObject.DeviceGuid).Name;
                applicationName = deviceName + '.' + applicationName;
            }

            if (usedDefaultApplication)
            {
                // For example, "Speed" with the default application "Drive1.Main" becomes
                // "Drive1.Main.Speed". An expression that already carries an application prefix is
                // left unchanged.
                expression = applicationName + '.' + expression;
            }

            onlineApplication = SystemInstances.OnlineMgr.GetApplication(applicationGuid);

            if (onlineApplication == null)
            {
                throw new Exception("Unable to get online application.");
            }

            // Thrown with the built name. ProcessCommand catches this exception type and shows its
            // message in the not-logged-in output.
            if (!onlineApplication.IsLoggedIn)
            {
                throw new ApplicationNotLoggedInException(applicationName);
            }

            varRef = LanguageModelHelper.GetVarRef(expression, applicationGuid);
            // Callers treat a null onlineVarRef as a sign that the name is not an online variable.
            // It is then tested as a PLC register or a drive parameter.
            onlineVarRef = LanguageModelHelper.GetOnlineVarRefSafe(varRef);
        }

        /// <summary>
        /// Dispatches read-only evaluation. Assignments and sequences produce no value here, so
        /// they fall to the final exception.
        /// </summary>
        private object EvaluateReadExprement(IExpression exprement)
        {
            if (exprement is ILiteralExpression)
            {
                return this.EvaluateExprement((ILiteralExpression)exprement);
            }
            else if (exprement is ICompoAccessExpression)
            {
                IVariable variable;
                return this.EvaluateExprement((ICompoAccessExpression)exprement, out variable);
            }
            else if (exprement is IOperatorExpression)
            {
                return this.EvaluateExprement((IOperatorExpression)exprement, true);
            }
            else if (exprement is IIndexAccessExpression)
            {
                return this.EvaluateExprement((IIndexAccessExpression)exprement);
            }
            else
            {
                throw new ImmediateWindowExecutionException("Exprement specified does not read a value.");
            }
        }

        private void ExecuteExprement(IAssignmentExpression exprement)
        {
            var result = this.EvaluateExprement(exprement);
            // The line shows the written value and, in angle brackets, the text of the right-hand
            // side.
            this._outputTextWriter.WriteSuccess_AssignmentExprement(exprement.LValue.ToString(), string.Format("{0} <{1}>", result, exprement.RValue.ToString()));
        }

        private void ExecuteExprement(ICompoAccessExpression exprement)
        {
            IVariable variable;
            var result = this.EvaluateExprement(exprement, out variable);

            // An array value prints the variable's declared type instead of its elements.
            if (result is Array)
            {
                _outputTextWriter.WriteSuccess_CompoAccessExprement(exprement.ToString(), variable.Type.ToString());
                return;
            }

            _outputTextWriter.WriteSuccess_CompoAccessExprement(exprement.ToString(), result.ToString());
        }

        private void ExecuteExprement(IIndexAccessExpression exprement)
        {
            var result = this.EvaluateExprement(exprement);
            this._outputTextWriter.WriteSuccess_IndexAccessExpression(exprement.ToString(), result.ToString());
        }

        private void ExecuteExprement(ILiteralExpression exprement)
        {
            var result = this.EvaluateExprement(exprement);
            this._outputTextWriter.WriteSuccess_LiteralExpression(result.ToString());
        }

        /// <summary>
        /// Bitwise results of numbers are shown in ELREVIA literal form, and all other results (a
        /// bool too) use plain ToString.
        /// </summary>
        private void ExecuteExprement(IOperatorExpression exprement)
        {
            // Evaluated as root, so the operator warning dialog is shown before the value is
            // computed.
            dynamic result = this.EvaluateExprement(exprement, true);

            string resultString;

            switch (exprement.Code)
            {
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.Not:
                    // A non-bool bitwise result is shown as a typed literal. For example, NOT 5
                    // gives sbyte -6 and is printed as an SInt literal with " <-6>".
                    resultString = result is bool ? result.ToString() : this.ConvertToElreviaNumericalString(result);
                    break;
                default:
                    resultString = result.ToString();
                    break;
            }

            this._outputTextWriter.WriteSuccess_OperatorExpression(resultString);
        }

        private void ExecuteExprement(ISequenceStatement exprement)
        {
            this.EvaluateExprement(exprement);
        }

        private void ExecuteExprementInvalid(IExprement exprement)
        {
            // Any exprement routed here is reported by ProcessCommand as not supported.
            throw new NotSupportedException();
        }

        private void ExecuteInternalCommand_Cls()
        {
            this._outputTextWriter.Clear(false);
        }

        private IParameterValueManager GetParameterValueManager(IOnlineApplication onlineApplication)
        {
            // A null manager means the application offers no parameter access, which becomes a
            // user-facing execution error.
            var parameterValueManager = HelperMethods.GetApplicationParameterValueManager(onlineApplication);

            if (parameterValueManager == null)
            {
                throw new ImmediateWindowExecutionException("The requested parameters on this device could not be accessed.");
            }

            return parameterValueManager;
        }

        /// <summary>
        /// The address comes from the first matching source: the register form of the name, then
        /// the drive-parameter form of the name, then the variable's access attribute. Only the
        /// attribute can supply a slot. The other sources leave it null, which selects the slotless
        /// read and write overloads.
        /// </summary>
        private void GetSlotMenuParameter(IVariable variable, VariableTypeFlags variableFlags, IExpression expression, bool parsedParameter,
            bool setAccess, out int? slot, out int menu, out int parameter)
        {
            slot = null;

            if (variableFlags.HasFlag(VariableTypeFlags.PlcRegister))
            {
                HelperMethods.TryParsePlcRegister((ICompoAccessExpression)expression, out menu, out parameter);
                return;
            }

            if (parsedParameter)
            {
                HelperMethods.TryParseDriveParameter((ICompoAccessExpression)expression, out menu, out parameter);
                return;
            }

            if (variable != null)
            {
                // setAccess picks which attribute supplies the numbers, so a variable can read
                // from one address and write to another.
                this.ParseParameterAttribute(variable.GetAttributeValue(setAccess ? "set_access" : "get_access"), out slot, out menu, out parameter);
                return;
            }

            // Reached when the name was not parsed as a register or parameter and no variable was
            // found.
            throw new ImmediateWindowExecutionException("Unable to correct identify object requested.");
        }

        private void GetVariableAndVariableType(IOnlineVarRef onlineVarRef, IVarRef varRef, IExpression expression, out VariableTypeFlags variableType, out IVariable variable, out bool parsedParameter)
        {
            variable = null;
            parsedParameter = false;

            // So we are operating on a system variable.
            if (onlineVarRef == null && HelperMethods.IsPlcRegister((ICompoAccessExpression)expression))
            {
                // The PlcRegister flag leads GetSlotMenuParameter to parse the name as a register.
                variableType = DriveParameterVariableType | PlcRegisterVariableType;
                return;
            }

            if (onlineVarRef == null && HelperMethods.IsDriveParameter((ICompoAccessExpression)expression))
            {
                // Records that the address must be parsed from the name, because no variable and
                // no attribute exist.
                parsedParameter = true;
                variableType = DriveParameterVariableType;
                return;
            }

            // Declared variables get their flags from their attributes.
            variable = HelperMethods.GetVariable(varRef);
            variableType = this.GetVariableType(variable);
        }

        /// <summary>
        /// Derives read and write routes from a variable's attributes. A variable with no relevant
        /// attributes gets ElreviaRead and ElreviaWrite. One with a readuserparameter get_access
        /// and a writeuserparameter set_access gets DriveParameterRead and DriveParameterWrite.
        /// Adding monitoring_instead to a readuserparameter get_access with no set_access leaves
        /// only ElreviaRead, which is read-only.
        /// </summary>
        private VariableTypeFlags GetVariableType(IVariable variable)
        {
            VariableTypeFlags variableType = VariableTypeFlags.None;
            bool usesWriteUserParameter = false;

            if (variable.Attributes.Contains("PLCRegister"))
            {
                // A PLCRegister attribute takes priority over all other attributes, which are then
                // ignored.
                return DriveParameterVariableType | PlcRegisterVariableType;
            }

            // The attribute value is lower-cased before matching, so "ReadUserParameter" matches
            // too.
            if (variable.Attributes.Contains("get_access") && variable.GetAttributeValue("get_access").ToLowerInvariant().Contains("readuserparameter"))
            {
                usesWriteUserParameter = true;

                if (!variable.Attributes.Contains("monitoring_instead"))
                {
                    variableType = variableType | VariableTypeFlags.DriveParameterRead;
                }
            }

            // ELREVIA monitoring is used for reads whenever the drive-read flag was not set,
            // including the monitoring_instead case.
            if (!usesWriteUserParameter || !variableType.HasFlag(VariableTypeFlags.DriveParameterRead))
            {
                variableType = variableType | VariableTypeFlags.ElreviaRead;
            }

            // A set_access attribute naming writeuserparameter sends writes to the drive.
            // Otherwise a plain ELREVIA write is allowed only when no get_access readuserparameter
            // attribute was found, so such a variable without set_access ends up read-only.
            if (variable.Attributes.Contains("set_access") && variable.GetAttributeValue("set_access").ToLowerInvariant().Contains("writeuserparameter"))
            {
                variableType = variableType | VariableTypeFlags.DriveParameterWrite;
            }
            else if (!usesWriteUserParameter)
            {
                variableType = variableType | VariableTypeFlags.ElreviaWrite;
            }

            return variableType;
        }

        /// <summary>
        /// Reads the text between the first '(' and the first ')' and splits it on commas. For
        /// example, "(1, 18, 11)" gives slot 1, menu 18 and parameter 11, and int.Parse accepts the
        /// surrounding spaces. Fewer than three values throws IndexOutOfRangeException, and
        /// non-numeric text throws FormatException. Both end in ProcessCommand's generic handler.
        /// </summary>
        private void ParseParameterAttribute(string attribute, out int? slot, out int menu, out int parameter)
        {
            int startIndex = attribute.IndexOf('(') + 1;
            int length = attribute.IndexOf(')') - startIndex;

            string[] attributeValues = attribute.Substring(startIndex, length).Split(',');

            slot = int.Parse(attributeValues[0]);
            menu = int.Parse(attributeValues[1]);
            parameter = int.Parse(attributeValues[2]);
        }

        private void ProcessInternalCommand(string command)
        {
            // Only the first word counts. Any arguments after a space are ignored.
            string internalCommand = command.Split(' ')[0].ToLowerInvariant();

            // Any other word is ignored silently. In practice only words in _supportedCommands
            // reach this method.
            if (internalCommand == "cls")
            {
                this.ExecuteInternalCommand_Cls();
            }
        }

        /// <summary>
        /// Polls the online value until monitoring provides one. Each attempt first pumps pending
        /// UI messages, so the window stays responsive and other input handlers can run during the
        /// wait. The loop has no delay between attempts.
        /// </summary>
        private object ReadOnlineVarRef(IOnlineVarRef onlineVarRef)
        {
            if (onlineVarRef == null)
            {
                // Targets that never resolved to an online reference read as null rather than
                // throwing.
                return null;
            }

            object result;
            bool showedSlowResponseWarning = false;
            // The start time is taken once, so both thresholds measure from the first attempt.
            var commandStartTime = DateTime.Now;

            while (true)
            {
                try
                {
                    Application.DoEvents();
                    result = onlineVarRef.Value;
                    break;
                }
                catch (NoMonitoringValueException)
                {
                    // If we have tried to access the value for more than the limit, rethrow the exception.
                    if ((DateTime.Now - commandStartTime).Seconds > CommandRetryLimit)
                    {
                        throw;
                    }

                    // Otherwise, warn the user that a response has not been received in 3 seconds.
                    if (!showedSlowResponseWarning)
                    {
                        if ((DateTime.Now - commandStartTime).Seconds > 3)
                        {
                            this._outputTextWriter.WriteWarning_WaitingForResponse();
                            // The flag ensures the waiting warning is written at most once per
                            // read.
                            showedSlowResponseWarning = true;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads with or without a slot and accepts three success statuses. A converted or clamped
        /// read still returns its value, but first writes a warning naming the parameter. For
        /// example, menu 3, parameter 7 is named "M03.P007".
        /// </summary>
        private ParameterWithType ReadParameterValue(IOnlineApplication onlineApplication, int? slot, int menu, int parameter)
        {
            ParameterWithType readResult;

            if (slot.HasValue)
            {
                readResult = this.GetParameterValueManager(onlineApplication).ReadValue(slot.Value, menu, parameter);
            }
            else
            {
                readResult = this.GetParameterValueManager(onlineApplication).ReadValue(menu, parameter);
            }

            // A null result means the manager could not reach the parameter at all, as distinct
            // from a failure status below.
            if (readResult == null)
            {
                throw new ImmediateWindowExecutionException(string.Format("The parameter 'M{0:00}.P{1:000}' could not be accessed.", menu, parameter));
            }

            if (readResult.ValueAndStatus.Status == T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS ||
                readResult.ValueAndStatus.Status == T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS_CONVERTED ||
                readResult.ValueAndStatus.Status == T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS_CLAMPED)
            {
                switch (readResult.ValueAndStatus.Status)
                {
                    case T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS_CONVERTED:
                        _outputTextWriter.WriteWarning_ResponseConverted(string.Format("M{0:00}.P{1:000}", menu, parameter));
                        break;
                    case T_PARAMETER_ACCESS_STATUS.PAT_SUCCESS_CLAMPED:
                        _outputTextWriter.WriteWarning_ResponseClamped(string.Format("M{0:00}.P{1:000}", menu, parameter));
                        break;
                }

                return readResult;
            }

            // Any other status is reported with its name.
            throw new ImmediateWindowExecutionException(string.Format("The parameter 'M{0:00}.P{1:000}' could not be accessed ({2}).", menu, parameter, readResult.ValueAndStatus.Status));
        }

        /// <summary>
        /// A whole value is narrowed to an integral type. A fraction becomes a float through an
        /// invariant-culture text round trip, for example 2.5 becomes 2.5f and 0.1 becomes the
        /// float nearest 0.1. If that parse fails, the double is returned unchanged.
        /// </summary>
        private dynamic ShrinkNumberDouble(double value)
        {
            if (MathHelper.IsInteger(value))
            {
                // Truncate is applied only to values already reported as whole, so it just clears
                // any rounding residue.
                return ShrinkNumberIntegral(System.Math.Truncate(value));
            }

            float result;

            return float.TryParse(value.ToString(CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : value;
        }

        /// <summary>
        /// Picks the narrowest CLR type that holds an integral value, trying signed before unsigned
        /// at each width. For example, 100 becomes sbyte, 200 becomes byte, 40000 becomes ushort,
        /// and -40000 becomes int. A value past every range stays a double. The chosen type decides
        /// which dynamic operator overload later applies and which IEC type class
        /// ConvertToElreviaNumericalString reports.
        /// </summary>
        private dynamic ShrinkNumberIntegral(double value)
        {
            if (-128 <= value && value <= 127)
            {
                return (sbyte)value;
            }

            // The unsigned branch is reached only after the signed branch fails, so 0 to 127
            // always come back as sbyte.
            if (0 <= value && value <= 255)
            {
                return (byte)value;
            }

            if (-32768 <= value && value <= 32767)
            {
                return (short)value;
            }

            if (0 <= value && value <= 65535)
            {
                return (ushort)value;
            }

            if (-2147483648 <= value && value <= 2147483647)
            {
                return (int)value;
            }

            if (0 <= value && value <= 4294967295)
            {
                return (uint)value;
            }

            if (-9223372036854775808 <= value && value <= 9223372036854775807)
            {
                return (long)value;
            }

            if (0 <= value && value <= 18446744073709551615)
            {
                return (ulong)value;
            }

            // Values outside every range, including fractions passed in directly, stay double.
            return value;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns false only for null or empty input. Every other input returns true, even when
        /// processing failed and an error was written.
        /// </summary>
        public bool ProcessCommand(string command, Guid defaultApplication)
        {
            if (string.IsNullOrEmpty(command))
            {
                return false;
            }

            // Stored before evaluation, because EvaluateExpression reads it for names without an
            // application prefix.
            _defaultApplication = defaultApplication;

            // Removes all trailing semicolons, so "x := 1;;" becomes "x := 1". Semicolons between
            // statements remain.
            command = command.TrimEnd(';');

            try
            {
                // The first word is compared case-insensitively against the internal commands.
                // Anything else is parsed as a ELREVIA expression.
                if (_supportedCommands.Contains(command.Split(' ')[0].ToLowerInvariant()))
                {
                    this.ProcessInternalCommand(command);
                }
                else
                {
                    this.ProcessElreviaCommand(command);
                }
            }
            catch (NoMonitoringValueException)
            {
                _outputTextWriter.WriteException_NoMonitoringValue();
                // Every handled error writes a message and then plays the system beep.
                SystemSounds.Beep.Play();
            }
            catch (ImmediateWindowConversionException ex)
            {
                _outputTextWriter.WriteException_Generic(ex);
                SystemSounds.Beep.Play();
            }
            catch (ImmediateWindowExecutionException ex)
            {
                _outputTextWriter.WriteException_Generic(ex);
                SystemSounds.Beep.Play();
            }
            catch (ApplicationNotLoggedInException ex)
            {
                _outputTextWriter.WriteException_NotLoggedInToApplication(ex.Message);
                SystemSounds.Beep.Play();
            }
            catch (OverflowException)
            {
                // Raised by ToInt or Trunc conversions out of range, and by Abs on a type's
                // minimum value.
                _outputTextWriter.WriteException_Overflow();
                SystemSounds.Beep.Play();
            }
            catch (InvalidOperationException ex)
            {
                // Covers wrong operand counts, unsupported operators and rethrown binding
                // failures, all shown with their message.
                _outputTextWriter.WriteException_Generic(ex);
                SystemSounds.Beep.Play();
            }
            catch (NotSupportedException)
            {
                _outputTextWriter.WriteException_NotSupported();
                SystemSounds.Beep.Play();
            }
            catch (InvalidVarRefException ex)
            {
                _outputTextWriter.WriteException_InvalidVarRef(ex);
                SystemSounds.Beep.Play();
            }
            catch (DivideByZeroException ex)
            {
                // Raised by integer division or modulo by zero, for example 5 / 0 with sbyte
                // operands.
                _outputTextWriter.WriteException_Generic(ex);
                SystemSounds.Beep.Play();
            }
            catch (Exception)
            {
                // Any remaining exception, such as "Unable to determine application." or a parse
                // failure in an access attribute, is reported without its details.
                _outputTextWriter.WriteException_Generic();
                SystemSounds.Beep.Play();
            }

            return true;
        }

        #endregion
    }
}
