/*
 * Base for alarm-configuration objects held by the object manager: it keeps their meta object,
 * checks names, and turns a combined find position into a call on a virtual hook. PositionHelper
 * splits a position into an editor position and an offset. EditorPositionCalculator then decides
 * whether that editor position points to a row and column of an embedded subelement, and the
 * matching overload of GetContentString or Replace is called. Derived objects override these
 * protected hooks. The defaults return empty text or no message, so a class that overrides none of
 * them finds nothing and replaces nothing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.CodeGeneration;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Base of the objects of the alarm configuration: the object manager's view of them, and the
    /// dispatch of find and replace by editor position to the derived objects.
    /// </summary>
    public abstract class AlarmConfigurationChildObject : GenericObject2
    {
        internal const string AC_VERS_NO_p3_4_3_0 = "3.4.3.0";

        internal const string AC_VERS_NO_p3_5_6_0 = "3.5.6.0";

        /// <summary>
        /// Anchored at both ends, so the whole name must match: a letter or underscore, then ASCII
        /// letters, digits or underscores. "Alarm_1" passes, while "1Alarm", "Alarm 1" and the
        /// empty string fail.
        /// </summary>
        private static readonly Regex s_identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        /// <summary>
        /// May be null, which is why GetPositionText falls back through ?. when it reads the name.
        /// </summary>
        protected IMetaObject _metaObject;

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        /// <summary>
        /// The base accepts exactly what IsValidObjectName accepts, so null and non-identifiers are
        /// refused unless a derived class overrides this.
        /// </summary>
        public virtual bool CheckName(string stName) => IsValidObjectName(stName);

        public virtual bool CanRename => true;

        /// <summary>A position in an embedded subelement names its row; any other names the object.</summary>
        public virtual string GetPositionText(long nPosition)
        {
            // The offset is discarded, because only the editor position decides between a row
            // label and the object name.
            PositionHelper.SplitPosition(nPosition, out long lPosition, out short _);
            if (CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition((EditorPosition)lPosition, out EmbeddedSubelement subElement, out int iRow, out byte _))
                return RowIdentifierToString(iRow, subElement);
            // Without a meta object the text is empty rather than null.
            return _metaObject?.Name ?? string.Empty;
        }

        public virtual IEmbeddedObject[] EmbeddedObjects => null;

        public virtual IUniqueIdGenerator UniqueIdGenerator => null;

        public virtual bool AcceptsParentObject(IObject parentObject) => AlarmCommon.AcceptsParentObject(parentObject);

        public virtual bool AcceptsChildObject(Type childObjectType) => false;

        public virtual void HandleRenamed()
        {
        }

        public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord) => null;

        public virtual int CheckRelationships(IObject parentObject, IObject[] childObjects) => 0;

        /// <summary>True for a name that is an IEC identifier.</summary>
        internal static bool IsValidObjectName(string stName) => stName != null && s_identifier.IsMatch(stName);

        internal static void AddSearchableTextBlock(List<SearchableTextBlock> textBlocks, string stText, EditorPosition position)
        {
            // The enum value is cast to long for the block. Splitting it back into an editor
            // position and an offset is left to PositionHelper.SplitPosition in the methods below.
            textBlocks.Add(new SearchableTextBlock(stText, (long)position));
        }

        /// <summary>
        /// The default label is the decimal row identifier, so row 7 gives "7"; subElement is not
        /// used here.
        /// </summary>
        protected virtual string RowIdentifierToString(int iRowIdentifier, EmbeddedSubelement subElement) => iRowIdentifier.ToString();

        protected virtual string GetContentString(EditorPosition position) => string.Empty;

        protected virtual string GetContentString(EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position) => string.Empty;

        /// <summary>
        /// A null result puts nothing into the message storage. Both default Replace hooks change
        /// nothing and return null.
        /// </summary>
        protected virtual IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement) => null;

        protected virtual IMessage Replace(long nPosition, EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position, short nPositionOffset, int nLength, string stReplacement) => null;

        /// <summary>The text at a position (editor position and offset combined), as find shows it.</summary>
        internal string GetContentString(long nPosition)
        {
            PositionHelper.SplitPosition(nPosition, out long lPosition, out short _);
            EditorPosition position = (EditorPosition)lPosition;
            // The column is passed on here, whereas GetPositionText ignores it.
            if (CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out EmbeddedSubelement subElement, out int iRow, out byte byCol))
                return GetContentString(subElement, iRow, byCol, position);
            return GetContentString(position);
        }

        /// <summary>
        /// Replaces text at a position (editor position and offset combined); a refusal of the
        /// derived object goes to the message storage.
        /// </summary>
        protected void Replace2(long nPosition, int nLength, string stReplacement)
        {
            // Unlike GetContentString, the offset is kept. It is handed to the hook together with
            // the undivided nPosition, so the hook gets both the combined value and its parts.
            PositionHelper.SplitPosition(nPosition, out long lPosition, out short nOffset);
            EditorPosition position = (EditorPosition)lPosition;
            IMessage message;
            if (CodeGeneration.Utils.EditorPositionCalculator.DetermineEditorPosition(position, out EmbeddedSubelement subElement, out int iRow, out byte byCol))
                message = Replace(nPosition, subElement, iRow, byCol, position, nOffset, nLength, stReplacement);
            else
                message = Replace(nPosition, position, nOffset, nLength, stReplacement);
            // Only a non-null message is stored, filed under the alarm management category.
            if (message != null)
                APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, message);
        }
    }
}
