using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Refactoring;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The condition of an alarm: an ST expression and the texts it is compared with. Each text has
    /// its place in the alarm's observation cell (the low byte of the editor position: the start
    /// position of the observation kind, then one a text).
    /// </summary>
    abstract class ExpressionObservation : GenericObject2, IExpressionObservation, IHasExpression, ISupportsRefactoringRenameOperation
    {
        [DefaultSerialization("Texts")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        protected string[] _texts;

        protected ExpressionObservation(params string[] texts)
        {
            _texts = texts;
        }

        public abstract ObservationType Type { get; }

        /// <summary>The editor position of the first text (the expression).</summary>
        protected abstract long StartPosition { get; }

        /// <summary>The kind of literal each text may be (such a text reads no variable).</summary>
        protected abstract EKindOfLiteral[] Literals { get; }

        /// <summary>The condition, with the texts as ST.</summary>
        protected abstract string Condition(string[] texts);

        public string Expression => _texts[0];

        public string Details => Condition(_texts);

        public void SetText(int iIndex, string stText) => _texts[iIndex] = stText;

        public SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition)
        {
            var blocks = new List<SearchableTextBlock>();
            for (int i = 0; i < _texts.Length; i++)
                if (!string.IsNullOrEmpty(_texts[i]))
                    AlarmConfigurationChildObject.AddSearchableTextBlock(blocks, _texts[i], (EditorPosition)((long)tablePosition | StartPosition + i));
            return blocks.ToArray();
        }

        public string GetContentString(EditorPosition position)
        {
            int iIndex = IndexOf((long)position);
            return iIndex < 0 ? string.Empty : _texts[iIndex] ?? string.Empty;
        }

        public IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup)
        {
            int iIndex = IndexOf((long)position);
            if (iIndex >= 0)
                AlarmCommon.Replace(ref _texts[iIndex], nPositionOffset, nLength, stReplacement);
            return null;
        }

        /// <summary>Each text in parentheses, after the position pragma of its place; an empty text
        /// leaves the configuration incomplete at its place.</summary>
        public string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition editorPosition)
        {
            var texts = new string[_texts.Length];
            for (int i = 0; i < _texts.Length; i++)
            {
                if (string.IsNullOrEmpty(_texts[i]))
                    throw new IncompleteConfigurationException((EditorPosition)(StartPosition + i));
                texts[i] = Utils.GetErrorPositionPragma(stMessageGuidPragma, (long)editorPosition | StartPosition + i) + "(" + _texts[i] + ")";
            }
            return Condition(texts);
        }

        public ICollection<string> DetermineExpressions()
        {
            var expressions = new List<string>();
            for (int i = 0; i < _texts.Length; i++)
                Utils.AddExpression(expressions, _texts[i], Literals[i]);
            return expressions;
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            int iIndex = IndexOf(node.Position);
            if (iIndex < 0 || _texts[iIndex] == null)
                return false;
            string stText = AlarmCommon.Replace(_texts[iIndex], renameOperation, node);
            bool bChanged = stText != _texts[iIndex];
            _texts[iIndex] = stText;
            return bChanged;
        }

        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, byte byCol) => Rename(renameOperation, node);

        private int IndexOf(long nPosition)
        {
            long lIndex = (nPosition & 0xFF) - StartPosition;
            return lIndex >= 0 && lIndex < _texts.Length ? (int)lIndex : -1;
        }
    }

    /// <summary>A digital alarm: active while the expression has the value (TRUE unless set).</summary>
    [TypeGuid("{6F1D2A40-8C3B-4E57-9A21-3B7C5D0E4F12}")]
    [StorageVersion("3.4.3.0")]
    sealed class DigitalObservation : ExpressionObservation
    {
        public DigitalObservation() : base(null, "TRUE")
        {
        }

        public override ObservationType Type => ObservationType.Boolean;

        protected override long StartPosition => 102;

        protected override EKindOfLiteral[] Literals => new[] { EKindOfLiteral.None, EKindOfLiteral.Boolean };

        protected override string Condition(string[] texts) => texts[0] + " = " + texts[1];
    }

    /// <summary>A value-range alarm: active while the expression lies between the lower and the upper limit.</summary>
    [TypeGuid("{0B9E6C51-27D4-4A8F-B3E6-91F0A2C7D835}")]
    [StorageVersion("3.4.3.0")]
    sealed class RangeObservation : ExpressionObservation
    {
        public RangeObservation() : base(null, null, null)
        {
        }

        public override ObservationType Type => ObservationType.BitString;

        protected override long StartPosition => 113;

        protected override EKindOfLiteral[] Literals => new[] { EKindOfLiteral.None, EKindOfLiteral.Numeric, EKindOfLiteral.Numeric };

        protected override string Condition(string[] texts) => texts[0] + " >= " + texts[1] + " AND " + texts[0] + " <= " + texts[2];
    }
}
