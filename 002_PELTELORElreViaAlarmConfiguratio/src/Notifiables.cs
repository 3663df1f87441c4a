/*
 * Defines the three kinds of notification actions (set a variable, run a command, call a function
 * block) and the search and replace they share. AbstractNotifiable sees each kind only through
 * Texts, its editable strings in a fixed order, and through SetText, which writes one back. An
 * editor position selects a string by using its parameter-table row as the index. Subclasses must
 * keep Texts and SetText in the same index order, or replacements land in the wrong field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The texts of a notification (its fields, in order), searched and replaced as the cells of
    /// the notification's parameter table: row = index of the field, column 0.
    /// </summary>
    abstract partial class AbstractNotifiable
    {
        public abstract string Name { get; }

        protected abstract string[] Texts { get; }

        protected abstract void SetText(int iIndex, string stText);

        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition position, int iRow)
        {
            var blocks = new List<SearchableTextBlock>();
            string[] texts = Texts;
            for (int i = 0; i < texts.Length; i++)
            {
                // Empty texts give no block, but the remaining blocks keep their own index i as
                // row.
                if (!string.IsNullOrEmpty(texts[i]))
                {
                    EditorPosition epParam = CodeGeneration.Utils.EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.AlarmNotificationParameter, i, 0);
                    // The notification's row iRow is ORed into the parameter position.
                    AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, texts[i], (EditorPosition)((long)epParam | iRow));
                }
            }
            return blocks.ToArray();
        }

        public string GetContentString(EditorPosition position)
        {
            int iIndex = IndexOf(position);
            // Positions outside the parameter table or beyond Texts yield an empty string, as does
            // a null text.
            return iIndex < 0 ? string.Empty : Texts[iIndex] ?? string.Empty;
        }

        public IMessage Replace(EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            int iIndex = IndexOf(position);
            if (iIndex >= 0)
            {
                // An unset text is edited as if empty.
                string stText = Texts[iIndex] ?? string.Empty;
                AlarmCommon.Replace(ref stText, nPositionOffset, nLength, stReplacement);
                SetText(iIndex, stText);
            }
            // Always null, because a replacement here produces no message.
            return null;
        }

        private int IndexOf(EditorPosition position)
        {
            // Accepts only parameter-table positions whose row indexes an existing text; the
            // column is ignored.
            if (CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out EmbeddedSubelement sub, out int iRow, out byte _)
                && EmbeddedSubelement.AlarmNotificationParameter == sub && iRow >= 0 && iRow < Texts.Length)
                return iRow;
            return -1;
        }
    }

    /// <summary>Sets a BOOL variable when the action is carried out.</summary>
    [TypeGuid("{6B2D8F4E-3C1A-4E97-A0B5-8E4C3D2B1F96}")]
    [StorageVersion("3.4.3.0")]
    sealed class VariableNotifiable : AbstractNotifiable, IAlarmNotifiable, IHasExpression
    {
        [DefaultSerialization("Variable")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stVariable;

        public override string Name => "Variable";

        public string Variable
        {
            get { return _stVariable; }
            set { _stVariable = value; }
        }

        /// <summary>
        /// The only text is the variable, at index 0.
        /// </summary>
        protected override string[] Texts => new[] { _stVariable };

        /// <summary>
        /// With a single text the index is ignored.
        /// </summary>
        protected override void SetText(int iIndex, string stText) => _stVariable = stText;

        /// <summary>
        /// The variable is reported as the one expression to check; when empty, there are none.
        /// </summary>
        public ICollection<string> DetermineExpressions() => string.IsNullOrEmpty(_stVariable) ? new string[0] : new[] { _stVariable };
    }

    /// <summary>Executes a command line on the device when the action is carried out.</summary>
    [TypeGuid("{7C3E9A5F-4D2B-4FA8-B1C6-9F5D4E3C2A07}")]
    [StorageVersion("3.4.3.0")]
    sealed class ExecuteNotifiable : AbstractNotifiable, IAlarmNotifiable
    {
        [DefaultSerialization("Executable")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stExecutable;

        [DefaultSerialization("Parameters")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string[] _parameters;

        public override string Name => "Execute";

        public string Executable
        {
            get { return _stExecutable; }
            set { _stExecutable = value; }
        }

        public string[] Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// Only the executable is searchable; Parameters are neither searched nor replaced.
        /// </summary>
        protected override string[] Texts => new[] { _stExecutable };

        protected override void SetText(int iIndex, string stText) => _stExecutable = stText;
    }

    /// <summary>
    /// Calls the Execute method of a function block instance when the action is carried out,
    /// optionally with an additional parameter structure whose components get values.
    /// </summary>
    [TypeGuid("{8D4FAB60-5E3C-40B9-82D7-A06E5F4D3B18}")]
    [StorageVersion("3.4.3.0")]
    sealed class CallNotifiable : AbstractNotifiable, IAlarmNotifiable, IHasExpression
    {
        [DefaultSerialization("FunctionblockInstance")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stFunctionblockInstance;

        [DefaultSerialization("AdditionalParameterStructure")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stAdditionalParameterStructure;

        [DefaultSerialization("StructureComponents")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IStructureComponentAssignment[] _structureComponents = new IStructureComponentAssignment[0];

        public override string Name => "Call";

        public string FunctionblockInstance
        {
            get { return _stFunctionblockInstance; }
            set { _stFunctionblockInstance = value; }
        }

        public string AdditionalParameterStructure
        {
            get { return _stAdditionalParameterStructure; }
            set { _stAdditionalParameterStructure = value; }
        }

        public IStructureComponentAssignment[] StructureComponents
        {
            get { return _structureComponents; }
            // Null becomes an empty array, which Texts relies on for its Select.
            set { _structureComponents = value ?? new IStructureComponentAssignment[0]; }
        }

        /// <summary>True when the parameter structure is the POU of the signature (names compare without case).</summary>
        internal bool UsesAdditionalParameterStructure(ISignature signature) =>
            !string.IsNullOrEmpty(_stAdditionalParameterStructure) && string.Equals(_stAdditionalParameterStructure, signature.Name, StringComparison.OrdinalIgnoreCase);

        /// <summary>Follows a renamed parameter structure.</summary>
        internal void UpdateAdditionalParameterStructure(ISignature oldSignature, ISignature newSignature)
        {
            // Only a matching old name is replaced; the new name is taken as given.
            if (UsesAdditionalParameterStructure(oldSignature))
                _stAdditionalParameterStructure = newSignature.Name;
        }

        /// <summary>
        /// Index 0 is the function block instance and index k is the RValue of component k-1, so
        /// two components give three texts.
        /// </summary>
        protected override string[] Texts => new[] { _stFunctionblockInstance }.Concat(_structureComponents.Select(c => c.RValue)).ToArray();

        protected override void SetText(int iIndex, string stText)
        {
            // Inverse of Texts: 0 writes the instance, and 3 writes component 2's RValue.
            if (iIndex == 0)
                _stFunctionblockInstance = stText;
            else
                _structureComponents[iIndex - 1].RValue = stText;
        }

        /// <summary>
        /// All non-empty texts, instance first, count as expressions.
        /// </summary>
        public ICollection<string> DetermineExpressions() =>
            Texts.Where(t => !string.IsNullOrEmpty(t)).ToList();
    }
}
