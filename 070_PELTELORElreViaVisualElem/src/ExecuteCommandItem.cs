#region Using directives


using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;

#endregion

using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Persisted object with a fixed type GUID; its stored state is the three string fields below,
    /// each marked for deep duplication.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{B4BECA4D-99BA-4988-8C0E-EFC5C73CC20A}")]
    public class ExecuteCommandItem : _3S.ElreVia.Core.Objects.GenericObject2
    {
        #region Fields

        /// <summary>
        /// Stored under the name "Command"; its value is the key looked up in the helper's tables,
        /// so an unregistered name produces no code and no declarations.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Command")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stCommand = string.Empty;
        
        /// <summary>
        /// Stored under "Value", not under the property name, so renaming this serialization name
        /// changes the stored format; for program commands it holds the program, for recipe
        /// commands the recipe definition, and it is written into the ST assignment verbatim apart
        /// from the space-quoting step.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Value")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stParameter1 = string.Empty;

        /// <summary>
        /// Stored under "Value2"; holds the program arguments or the recipe name and is likewise
        /// written into an ST assignment verbatim.
        /// </summary>
        [StorageVersion("3.3.0.0")]
        [DefaultSerialization("Value2")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stParameter2 = string.Empty;

        #endregion

        #region Constructors

        public ExecuteCommandItem() : base()
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Joins the three fields with ", "; for example, command Print with two empty parameters
        /// gives "Print, , ".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", _stCommand, _stParameter1, _stParameter2);
        }

    
        #endregion

        #region Properties
        public string Command
        {
            get { return _stCommand; }
            set { _stCommand = value; }
        }

        public string Parameter1
        {
            get { return _stParameter1; }
            set { _stParameter1 = value; }
        }

        public string Parameter2
        {
            get { return _stParameter2; }
            set { _stParameter2 = value; }
        }

        #endregion


        /// <summary>
        /// Returns the statement code for this item; a base position of -1 suppresses {p ...}
        /// markers, and any other value is combined with iItemIndex into them. When data is not
        /// null, it must contain the variables from GenerateDeclarationSnippet2 so the code uses
        /// their real names.
        /// </summary>
        public string GenerateSTCode(int iItemIndex,
            long lBasePosition, IInputCodeGenerationData2 data)
        {
            return CodeGenerationHelper.GenerateCode(this,
                iItemIndex, lBasePosition, data);
        }

        /// <summary>
        /// Obsolete text declaration; it passes -1 as base position, and every registered
        /// declaration builder ignores index and position, so the result depends only on the
        /// command kind.
        /// </summary>
        public string GenerateDeclarationSnippet(int iItemIndex)
        {
            return CodeGenerationHelper.GenerateDeclaration(this,
                iItemIndex, -1L);
        }

        /// <summary>
        /// For a registered command, returns one STRING(255) entry with two names and one
        /// parameters-structure entry with one name, both tagged with this item; for an unknown
        /// command, returns an empty array.
        /// </summary>
        public IVariableToDeclare[] GenerateDeclarationSnippet2(int iItemIndex)
        {
            return CodeGenerationHelper.GenerateDeclaration2(this,
                iItemIndex, -1L);
        }


        /// <summary>
        /// This one is a real ugly special case handling to 
        /// support the obsolete <see cref="ExecuteCommandItem"/>
        /// format where the resp. program filename was not included
        /// in quotes.
        /// </summary>
        public override void AfterDeserialize()
        {
            // Execute Program Command and user entry?
            if (_stCommand == "ExecuteProgram")
            {
                // format '<filename>'
                _stParameter1 = string.Format("'{0}'", _stParameter1);
            }
        }
        

        #region Code generation

        /// <summary>
        /// Maps command names to code and declaration builders; AddDelegates is called only from
        /// the static constructor, so the tables do not change after type initialization.
        /// </summary>
        internal abstract class CodeGenerationHelper
        {
            #region Delegates
#pragma warning disable 618
            /// <summary>
            /// Builds the obsolete textual VAR block for one command.
            /// </summary>
            public delegate string GenerateDeclarationDelegate(ExecuteCommandItem item, int iItemIndex, long lBasePosition);
#pragma warning restore 618
            /// <summary>
            /// Builds the statement code for one command; data may be null, in which case default
            /// variable names are used.
            /// </summary>
            public delegate string GenerateExecuteCommand(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data);

            /// <summary>
            /// Builds declaration objects; it takes only the item, which each variable stores as
            /// its tag.
            /// </summary>
            public delegate IVariableToDeclare[] GenerateDeclaration2Delegate(ExecuteCommandItem item);

            #endregion

            #region Static fields

            /// <summary>
            /// Command name to GenerateExecuteCommand; GenerateCode and GenerateDeclaration both
            /// test membership here.
            /// </summary>
            private static CaseInsensitiveHashtable s_htEntries;

#pragma warning disable 618
            /// <summary>
            /// Command name to GenerateDeclarationDelegate.
            /// </summary>
            private static CaseInsensitiveHashtable s_htDeclarationEntries;
#pragma warning restore 618

            /// <summary>
            /// Uses the default string comparer, so lookups in this table are case-sensitive.
            /// </summary>
            private static Dictionary<string, GenerateDeclaration2Delegate> s_dictDeclarationEntriesNew;

            /// <summary>
            /// Bits 2 to 5 of a source position hold the item index, which leaves room for indexes
            /// 0 to 15.
            /// </summary>
            private const long ExecuteCommand_ItemIndexMask = 60L;
            /// <summary>
            /// Bits 0 and 1 hold the parameter selector; the two constants below set it to 0 for
            /// Parameter1 and 1 for Parameter2.
            /// </summary>
            private const long ExecuteCommand_ParametersMask = 3L;
            private const byte ExecuteCommand_Param1 = 0;
            private const byte ExecuteCommand_Param2 = 1;

            #endregion

            /// <summary>
            /// Registers each supported command once. Every call supplies all three delegates, and
            /// GenerateDeclaration depends on that.
            /// </summary>
            static CodeGenerationHelper()
            {
                s_htEntries = new CaseInsensitiveHashtable();

#pragma warning disable 618
                s_htDeclarationEntries = new CaseInsensitiveHashtable();
#pragma warning restore 618
                s_dictDeclarationEntriesNew = new Dictionary<string, GenerateDeclaration2Delegate>();

                // Every entry uses GenerateCommandDecls, so all commands declare the same shape of
                // variables, even though the builders give them different meanings.
                AddDelegates("ExecuteClientProgram", GenerateExecuteClientProgram, 
                    GenerateExecuteClientProgramDeclaration, GenerateCommandDecls);
                AddDelegates("ExecutePlcProgram", GenerateExecutePLCProgram, 
                    GenerateExecutePLCProgramDeclaration, GenerateCommandDecls);

                AddDelegates("SelectRecipeDefinition", GenerateSelectRecipeDefinition,
                    GenerateSelectRecipeDefinitionDeclaration, GenerateCommandDecls);
                AddDelegates("SelectRecipe", GenerateSelectRecipe,
                    GenerateSelectRecipeDeclaration, GenerateCommandDecls);

                AddDelegates("ReadRecipe", GenerateReadRecipe,
                    GenerateReadRecipeDeclaration, GenerateCommandDecls);
                AddDelegates("WriteRecipe", GenerateWriteRecipe,
                    GenerateWriteRecipeDeclaration, GenerateCommandDecls);

                AddDelegates("LoadRecipe", GenerateLoadRecipe,
                    GenerateLoadRecipeDeclaration, GenerateCommandDecls);
                AddDelegates("SaveRecipe", GenerateSaveRecipe,
                    GenerateSaveRecipeDeclaration, GenerateCommandDecls);

                AddDelegates("CreateRecipe", GenerateCreateRecipe,
                    GenerateCreateRecipeDeclaration, GenerateCommandDecls);
                AddDelegates("DeleteRecipe", GenerateDeleteRecipe,
                    GenerateDeleteRecipeDeclaration, GenerateCommandDecls);

                AddDelegates("SaveRecipeAs", GenerateSaveRecipeAs,
                    GenerateSaveRecipeAsDeclaration, GenerateCommandDecls);
                // LoadWriteRecipe uses the same builders as LoadRecipeFrom, so both emit the
                // LoadRecipeFrom tag.
                AddDelegates("LoadWriteRecipe", GenerateLoadRecipeFrom,
                    GenerateLoadRecipeFromDeclaration, GenerateCommandDecls);
                AddDelegates("LoadRecipeFrom", GenerateLoadRecipeFrom,
                    GenerateLoadRecipeFromDeclaration, GenerateCommandDecls);

                AddDelegates("Print", GeneratePrintCommand, 
                    GeneratePrintCommandDeclaration, GenerateCommandDecls);
                AddDelegates("NavigateURL", GenerateNavigateURLCommand, 
                    GenerateNavigateURLCommandDeclaration, GenerateCommandDecls);
            }
            
            /// <summary>
            /// A null key throws. A null delegate is skipped, which leaves that table without the
            /// key. A repeated key overwrites the earlier delegate.
            /// </summary>
            private static void AddDelegates(string stKey, 
                GenerateExecuteCommand cmd, GenerateDeclarationDelegate declOld, GenerateDeclaration2Delegate declNew)
            {
                if (stKey == null)
                {
                    throw new ArgumentNullException("stKey");
                }

                if (cmd != null)
                {
                    s_htEntries[stKey] = cmd;
                }

                if (declOld != null)
                {
                    s_htDeclarationEntries[stKey] = declOld;
                }

                if (declNew != null)
                {
                    s_dictDeclarationEntriesNew[stKey] = declNew;
                }
            }



            /// <summary>
            /// Unregistered commands give an empty string, not an error, so the caller emits no
            /// statements for them.
            /// </summary>
            public static string GenerateCode(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                if (s_htEntries.ContainsKey(item._stCommand))
                {
                    GenerateExecuteCommand gen = (GenerateExecuteCommand)s_htEntries[item._stCommand];

                    return gen(item, iItemIndex, lBasePosition, data);
                }
                else
                {
                    return string.Empty;
                } 
            }

#pragma warning disable 618
            public static string GenerateDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
#pragma warning restore 618
            {
                // Membership is tested in the command table, but the delegate is read from the
                // declaration table; this works because the static constructor registers both for
                // every key.
                if (s_htEntries.ContainsKey(item._stCommand))
                {
#pragma warning disable 618
                    GenerateDeclarationDelegate gen = (GenerateDeclarationDelegate)s_htDeclarationEntries[item._stCommand];
#pragma warning restore 618

                    return gen(item, iItemIndex, lBasePosition);
                }
                else
                {
                    return string.Empty;
                }
            }


            /// <summary>
            /// Unknown commands give an empty array. A null Command makes Dictionary.ContainsKey
            /// throw ArgumentNullException.
            /// </summary>
            public static IVariableToDeclare[] GenerateDeclaration2(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                if (s_dictDeclarationEntriesNew.ContainsKey(item._stCommand))
                {
                    GenerateDeclaration2Delegate gen = s_dictDeclarationEntriesNew[item._stCommand];

                    return gen(item);
                }
                else
                {
                    return new IVariableToDeclare[0];
                }
            }

            /// <summary>
            /// Client-side execution passes the client application tag to the shared program
            /// builder.
            /// </summary>
            private static string GenerateExecuteClientProgram(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateExecuteProgram(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnClient, data);
            }

            private static string GenerateExecuteClientProgramDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete();
            }

            private static string GenerateExecutePLCProgram(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0))
                {
                    return GenerateExecuteProgram(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnPlc, data);
                }
                else
                {
                    //handling obsolete compilers where the reference variable to the function is declared here
                    return GenerateExecuteProgram(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ExecuteApplicationOnClient, data);
                }
            }

            private static string GenerateExecutePLCProgramDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete();
            }


            /// <summary>
            /// The recipe commands from here on differ only in the tag passed to
            /// GenerateRecipeCommand, and they share the same obsolete declaration text.
            /// </summary>
            private static string GenerateSelectRecipeDefinition(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SelectRecipeDefinition, data);
            }

            private static string GenerateSelectRecipeDefinitionDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateSelectRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SelectRecipe, data);
            }

            private static string GenerateSelectRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }

            private static string GenerateReadRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.ReadRecipe, data);
            }

            private static string GenerateReadRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateWriteRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.WriteRecipe, data);
            }

            private static string GenerateWriteRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateLoadRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.LoadRecipe, data);
            }

            private static string GenerateLoadRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }

            
            private static string GenerateSaveRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SaveRecipe, data);
            }

            private static string GenerateSaveRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateCreateRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.CreateRecipe, data);
            }

            private static string GenerateCreateRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateDeleteRecipe(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.DeleteRecipe, data);
            }

            private static string GenerateDeleteRecipeDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateSaveRecipeAs(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.SaveRecipeAs, data);
            }

            private static string GenerateSaveRecipeAsDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            private static string GenerateLoadRecipeFrom(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateRecipeCommand(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.LoadRecipeFrom, data);
            }

            private static string GenerateLoadRecipeFromDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateRecipeCommandDeclsObsolete();
            }


            /// <summary>
            /// Print reuses the program builder, so Parameter1 and Parameter2 fill the program and
            /// argument strings; for this tag an empty Parameter1 emits no warning.
            /// </summary>
            private static string GeneratePrintCommand(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return GenerateExecuteProgram(item, iItemIndex, lBasePosition, idents.InputTagIdentifiers.Print, data);
            }

            private static string GeneratePrintCommandDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete();
            }


            /// <summary>
            /// Wraps the program-builder output in a conditional, so the call compiles only where a
            /// variable for the NavigateURL tag is defined.
            /// </summary>
            private static string GenerateNavigateURLCommand(ExecuteCommandItem item, int iItemIndex, long lBasePosition, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null, "idents != null");

                string stMainCode = GenerateExecuteProgram(item, iItemIndex, lBasePosition, 
                    idents.InputTagIdentifiers.NavigateURL, data);

                // The extra 250 characters of capacity cover the directive lines added around the
                // main code.
                StringBuilder sb = new StringBuilder(stMainCode.Length + 250);
                // Doubled braces in the format string give literal braces, for example {IF
                // defined(variable:X)}.
                sb.AppendLine(string.Format("{{IF defined(variable:{0})}}", idents.InputTagIdentifiers.NavigateURL));
                sb.AppendLine(stMainCode);
                sb.AppendLine("{ELSE}");
                // The else branch replaces the call with a compile-time warning naming NavigateURL
                // as unsupported.
                sb.AppendLine(string.Format("{{warning '{0}' show_compile}}", 
                    string.Format(Strings.ExecuteCommand_TagNotSupported_ErrorPattern, Strings.NavigateURL_Name)));
                sb.AppendLine("{END_IF}");

                return sb.ToString();
            }

            private static string GenerateNavigateURLCommandDeclaration(ExecuteCommandItem item, int iItemIndex, long lBasePosition)
            {
                return GenerateExecuteProgramDeclsObsolete();
            }


            /// <summary>
            /// Emits an optional program assignment, an optional argument assignment, and then the
            /// fill of the parameters structure plus the ExecuteByTag call. stTag is both the
            /// command tag and the selector for which empty-Parameter1 warning applies.
            /// </summary>
            private static string GenerateExecuteProgram(ExecuteCommandItem item, int iItemIndex, long lBasePosition, string stTag,
                IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                StringBuilder stDestination = new StringBuilder(500);

                // calculate source position of this item
                string stPos = GetSourcePosition(lBasePosition, iItemIndex, ExecuteCommand_Param1);

                // defaults
                string stProgName = "stProg";
                // These defaults equal the names in GenerateExecuteProgramDeclsObsolete, so code
                // built without data matches that text declaration.
                string stParamsVar = "parameters";
                string stArgsName = "stArguments";
                string stClientDataVar = "pClientData";

                // With data, the real names come from the variables GenerateCommandDecls tagged
                // with this item: name 0 of the string entry holds the program and name 1 the
                // arguments.
                if (data != null)
                {
                    IVariableToDeclare stringVars = FindStringVariables(data.DeclaredVariables, item);
                    IVariableToDeclare paramVar = FindParametersVariable(data.DeclaredVariables, item);

                    // The finders return null when this item's declarations are not in
                    // DeclaredVariables, so these asserts check that declarations were generated
                    // before code.
                    Debug.Assert(stringVars != null);
                    Debug.Assert(stringVars.Count == 2);
                    Debug.Assert(paramVar != null);
                    Debug.Assert(paramVar.Count == 1);

                    stProgName = stringVars.VariableNames[0];
                    stArgsName = stringVars.VariableNames[1];
                    stParamsVar = paramVar.VariableNames[0];
                    stClientDataVar = data.SpecialVariables.ClientDataVariable;
                }

                // main command
                if (string.IsNullOrEmpty(item.Parameter1))
                {
                    // if we expect a user parameter mysteriously
                    //   appear - then ignore program argument
                    //   and warn the user appropriately.
                    if (stTag == idents.InputTagIdentifiers.NavigateURL)
                        stDestination.AppendFormat("{{warning '{0}'}}\r\n", Strings.NoURLConfigured_Warning);
                    else if (stTag != idents.InputTagIdentifiers.Print) // no warning for 'Print' in order to protect users
                    {
                        // With no program configured, only a warning is written; the trigger at
                        // the end is still appended and passes the address of the unassigned
                        // program variable.
                        stDestination.AppendFormat("{{warning '{0}'}}\r\n", Strings.NoProgramConfigured_Warning);
                    }
                }
                else
                {
                    string stProg = item.Parameter1;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0)
                        && stProg.Contains(" ")
                        && stProg.StartsWith("'")
                        && stProg.EndsWith("'")
                        //if here contained ""PathTo File"" due to previous generation with false code (at least 1.6 Branch) don't generate mistake
                        && !stProg.StartsWith("'\"")
                        && !stProg.EndsWith("\"'")
                        )
                    {
                        // The first insert goes after the opening quote; the second uses the new
                        // length, so it lands just before the closing quote.
                        stProg = stProg.Insert(1, "\"");
                        stProg = stProg.Insert(stProg.Length - 1, "\"");
                    }

                    // stProg := <program>;
                    stDestination.AppendFormat("{0} := {1}{2};\r\n",
                        stProgName, stPos, stProg);
                }

                // add command line arguments (if given)
                stPos = GetSourcePosition(lBasePosition, iItemIndex, ExecuteCommand_Param2);
                // Null or empty arguments emit no assignment, but the address of the argument
                // variable is still passed to the parameters structure.
                if ((item.Parameter2 != null) && (item.Parameter2.Length > 0))
                {
                    // stArguments := <parameters>;
                    // parameters.pClientData := pClientData;
                    // command_manager.ExecuteByTag(Tag#Visu.Command.PlcProgram, parameters);

                    string stProg = item.Parameter2;
                    // Same quoting rule as for the program value.
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0)
                        && stProg.Contains(" ")
                        && stProg.StartsWith("'")
                        && stProg.EndsWith("'")
                        && !stProg.StartsWith("'\"")
                        && !stProg.EndsWith("\"'")
                        )
                    {
                        stProg = stProg.Insert(1, "\"");
                        stProg = stProg.Insert(stProg.Length - 1, "\"");
                    }

                    // stPos here was built with the Param2 selector, so this marker points at the
                    // second parameter.
                    stDestination.AppendFormat("{0} := {1}{2};\r\n",
                      stArgsName, stPos, stProg);
                }

                // append command trigger
                stDestination.AppendFormat("{4}.pClientData := {0};\r\n{4}.dwParam1 := ADR({1});\r\n{4}.dwParam2 := ADR({2});\r\n{5}.ExecuteByTag({3}, {4});",
                    stClientDataVar, stProgName, stArgsName, stTag, stParamsVar, idents.InternCommandManagerInst);

                // Unlike the recipe builder, this result does not end with a line break after the
                // ExecuteByTag call.
                return stDestination.ToString();
            }

            /// <summary>
            /// Text declaration with the fixed default names; it ignores the item, so it lines up
            /// with the program builder only when that builder ran without data.
            /// </summary>
            private static string GenerateExecuteProgramDeclsObsolete()
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return string.Format("stProg : STRING(255);\r\nstArguments : STRING(255);\r\nparameters : {0};",
                    idents.Visu_InternCommandParameters);
            }

            /// <summary>
            /// Recipe code is wrapped in {IF NOT defined(variable:tag)}. The true branch holds a
            /// compile error naming the configured command, so projects without the tag stop there,
            /// and the ELSE branch holds the real code up to the closing END_IF.
            /// </summary>
            private static string GenerateRecipeCommand(ExecuteCommandItem item, int iItemIndex, long lBasePosition, string stTag, IInputCodeGenerationData2 data)
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                StringBuilder stDestination = new StringBuilder(500);

                // Uses the item's own command name, for example "ReadRecipe", in the error text.
                string stCommandError = string.Format(Strings.ExecuteCommand_TagNotSupported_ErrorPattern, item.Command);

                // add auto-libs for this tag and insert
                // this tag is not supported by CB check
                stDestination.AppendFormat("{{IF NOT defined(variable:{0})}}\r\n", stTag);
                stDestination.AppendFormat("{{error '{0}' show_compile}}\r\n", stCommandError);
                stDestination.AppendLine("{ELSE}");

                // global warning (exactly one warning regardless of each line)
                // show warning instead of error only if command call is no obsolete compiler
                string stPos = GetSourcePosition(lBasePosition, iItemIndex, 0);
                // The two markers use the literals 0 and 1, which match the Param1 and Param2
                // selectors. When GE_34_1 holds, one warning is added inside the ELSE branch if
                // g_RecipeManager is not defined.
                if (CompilerVersions.GE_34_1)
                {
                    stDestination.AppendLine("{IF NOT defined(variable:g_RecipeManager)}");
                    stDestination.AppendLine(string.Format("{{warning '{0}' show_compile}}", Strings.NoRecipesInPlc_Warning));
                    stDestination.AppendLine("{END_IF}");
                }

                // defaults
                string stRecipeDef = "stRecipeDefinition";
                // These defaults mirror the names in GenerateRecipeCommandDeclsObsolete.
                string stRecipe = "stRecipe";
                string stParamsVar = "parameters";
                string stClientDataVar = "pClientData";

                if (data != null)
                {
                    IVariableToDeclare stringVars = FindStringVariables(data.DeclaredVariables, item);
                    IVariableToDeclare paramVar = FindParametersVariable(data.DeclaredVariables, item);

                    Debug.Assert(stringVars != null);
                    Debug.Assert(stringVars.Count == 2);
                    Debug.Assert(paramVar != null);
                    Debug.Assert(paramVar.Count == 1);

                    // Name 0 of the string entry receives the recipe definition and name 1 the
                    // recipe.
                    stRecipeDef = stringVars.VariableNames[0];
                    stRecipe = stringVars.VariableNames[1];
                    stParamsVar = paramVar.VariableNames[0];
                    stClientDataVar = data.SpecialVariables.ClientDataVariable;
                }

                // main command - check if recipe definition is configured
                bool bDefConfiguredNeeded = false;
                // Every recipe tag except LoadRecipe, SaveRecipe, LoadRecipeFrom and SaveRecipeAs
                // requires a definition, so only those other tags warn when it is missing.
                if (!stTag.Equals(idents.InputTagIdentifiers.LoadRecipe)
                    && !stTag.Equals(idents.InputTagIdentifiers.SaveRecipe)
                    && !stTag.Equals(idents.InputTagIdentifiers.LoadRecipeFrom)
                    && !stTag.Equals(idents.InputTagIdentifiers.SaveRecipeAs)
                    )
                {
                    bDefConfiguredNeeded = true;
                }
                // An empty or null definition emits no assignment; the warning appears only when
                // the flag above demands it.
                if ((item.Parameter1 == null) || (item.Parameter1.Length == 0))
                {
                    if (bDefConfiguredNeeded)
                    {
                        // dynamic warning due to ST code
                        stDestination.AppendFormat("{{warning '{0}'}}\r\n", Strings.NoRecipeDefinitionConfigured_Warning);
                    }
                }
                else
                {
                    stDestination.AppendFormat("{0} := {1}{2};\r\n", stRecipeDef, stPos, item.Parameter1);
                }

                // recipe
                stPos = GetSourcePosition(lBasePosition, iItemIndex, 1);
                // Only SelectRecipe warns about a missing recipe name.
                bool bRecipeConfiguredNeeded = false;
                if (stTag.Equals(idents.InputTagIdentifiers.SelectRecipe))
                {
                    bRecipeConfiguredNeeded = true;
                }
                // An empty Parameter2 skips the recipe assignment and, for SelectRecipe, writes a
                // warning instead; otherwise Parameter2 is assigned verbatim.
                if ((item.Parameter2 != null) && (item.Parameter2.Length == 0))
                {

                    // if we expect a user parameter mysteriously
                    //   appear - then ignore recipe argument
                    //   and warn the user appropriately.
                    if (bRecipeConfiguredNeeded)
                    {
                        // dynamic warning due to ST code
                        stDestination.AppendFormat("{{warning '{0}'}}\r\n", Strings.NoRecipeConfigured_Warning);
                    }
                }
                else
                {
                    stDestination.AppendFormat("{0} := {1}{2};\r\n",
                        stRecipe, stPos, item.Parameter2);
                }

                // instant recipe command execution
                // append command trigger
                stDestination.AppendFormat("{4}.pClientData := {0};\r\n{4}.dwParam1 := ADR({1});\r\n{4}.dwParam2 := ADR({2});\r\n{5}.ExecuteByTag({3}, {4});\r\n",
                    stClientDataVar, stRecipeDef, stRecipe, stTag, stParamsVar, idents.InternCommandManagerInst);

                // append ertl object type check directive tail
                stDestination.AppendLine("{END_IF}");

                // The END_IF appended just before this closes the IF NOT defined block opened
                // first, so any directive added in between must be closed inside it.
                return stDestination.ToString();
            }

            /// <summary>
            /// Text declaration with the recipe builder's default names and the parameters
            /// structure type.
            /// </summary>
            private static string GenerateRecipeCommandDeclsObsolete()
            {
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                return string.Format("stRecipeDefinition : STRING(255);\r\nstRecipe : STRING(255);\r\nparameters : {0};",
                    idents.Visu_InternCommandParameters);
            }



            // Provides ability to find the two variables needed for storing
            // the two string parameters
            private static IVariableToDeclare FindStringVariables(IVariableToDeclare[] allVars, ExecuteCommandItem item)
            {
                // Returns the first InputVariableToDeclare tagged with this item whose type equals
                // STRING(255) ignoring case, or null if there is none; other variable kinds are
                // skipped.
                foreach (IVariableToDeclare var in allVars)
                {
                    if (var is InputVariableToDeclare)
                    {
                        InputVariableToDeclare inputVar = (InputVariableToDeclare)var;

                        if (inputVar.Tag == item && string.Compare(inputVar.Type, "STRING(255)", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return var;
                        }
                    }
                }

                return null;
            }

            // Provides ability to find the one variable needed for storing
            // the parameters a instance of Visu_InternCommandParameters
            private static IVariableToDeclare FindParametersVariable(IVariableToDeclare[] allVars, ExecuteCommandItem item)
            {
                // Same search as FindStringVariables, but matches the parameters structure type
                // taken from the library identifiers.
                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);
                foreach (IVariableToDeclare var in allVars)
                {
                    if (var is InputVariableToDeclare)
                    {
                        InputVariableToDeclare inputVar = (InputVariableToDeclare)var;

                        if (inputVar.Tag == item && string.Compare(inputVar.Type, idents.Visu_InternCommandParameters, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return var;
                        }
                    }
                }

                return null;
            }

            /// <summary>
            /// Declares one STRING(255) entry with count 2 and one parameters-structure entry with
            /// count 1. Tagging both with the item lets the finders locate them later, and these
            /// counts are what the builders assert.
            /// </summary>
            private static IVariableToDeclare[] GenerateCommandDecls(ExecuteCommandItem item)
            {

                ILibraryIdentifiers idents = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(idents != null);

                IVariableToDeclare[] decls = new IVariableToDeclare[2];
                InputVariableToDeclare stringVar = new InputVariableToDeclare("STRING(255)", 2);
                stringVar.Tag = item;
                decls[0] = stringVar;

                InputVariableToDeclare parameterVar = new InputVariableToDeclare(idents.Visu_InternCommandParameters, 1);
                parameterVar.Tag = item;
                decls[1] = parameterVar;

                return decls;
            }


            /// <summary>
            /// Returns an empty string when lBasePosition is -1, which is how the declaration paths
            /// disable markers.
            /// </summary>
            private static string GetSourcePosition(long lBasePosition, int iItemIndex,
                byte btSpecificData)
            {
                if (lBasePosition == -1L)
                {
                    return string.Empty;
                }
                else
                {
                    // ORs the six bits of item data into the base. For example, base 4096 with
                    // index 3 and parameter 1 gives 4096 | 13 = 4109 and the marker {p 4109}; any
                    // bits already set in the low six bits of the base stay set.
                    lBasePosition |= CombineSourcePosition(iItemIndex, btSpecificData);
                    return "{p " + lBasePosition + "}";
                }
            }


            /// <summary>
            /// Inverse of CombineSourcePosition: for 4109, (4109 &amp; 60) &gt;&gt; 2 = 3 is the
            /// index and 4109 &amp; 3 = 1 is the parameter.
            /// </summary>
            internal static void SplitSourcePosition(long lPosition,
                out int iItemIndex, out byte btSpecificData)
            {
                iItemIndex = (int)((lPosition & ExecuteCommand_ItemIndexMask) >> 2);
                btSpecificData = (byte)(lPosition & ExecuteCommand_ParametersMask);
            }

            internal static byte CombineSourcePosition(int iItemIndex,
                byte btSpecificData)
            {
                // Shift binds tighter than &, so this computes ((min(index, 16) << 2) & 60) |
                // (data & 3). Indexes 0 to 15 survive intact. Indexes 16 and above become 16,
                // whose shifted value 64 has no bit inside the mask, so they encode as 0. Data
                // values above 3 keep only their two low bits.
                return (byte)((Math.Min(iItemIndex, 0x10) << 2 & ExecuteCommand_ItemIndexMask) |
                    (btSpecificData & ExecuteCommand_ParametersMask));
            }
        }

        #endregion
    }
}
