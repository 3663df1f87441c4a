// Stand-in for the host platform: reads the text of a text list entry ("List.ID", the list's name may hold dots)
// from the text lists of a project: the row's default text; an unknown list or ID gives null and says why.
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TextList;

namespace _3S.ElreVia.VisualElem
{
    public class TextListHelper : ITextListHelper
    {
        string ITextListHelper.LoadTextFromTextList(int nProjectHandle, string stTextListEntry, out string stError)
        {
            int nDot = stTextListEntry == null ? -1 : stTextListEntry.LastIndexOf('.');
            if (nDot <= 0)
            {
                stError = $"'{stTextListEntry}' is no text list entry (List.ID).";
                return null;
            }
            string stList = stTextListEntry.Substring(0, nDot);
            string stId = stTextListEntry.Substring(nDot + 1);
            IObjectManager om = SystemInstances.ObjectMgr;
            foreach (Guid guid in om.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = om.GetMetaObjectStub(nProjectHandle, guid);
                if (!typeof(ITextListObject).IsAssignableFrom(stub.ObjectType) || !string.Equals(stub.Name, stList, StringComparison.OrdinalIgnoreCase))
                    continue;
                var list = (ITextListObject)om.GetObjectToRead(nProjectHandle, guid).Object;
                for (int i = 0; i < list.Count; i++)
                {
                    ITextListRow row = list.GetTextListRowAt(i);
                    if (string.Equals(row.ID, stId, StringComparison.OrdinalIgnoreCase))
                    {
                        stError = null;
                        return row.Default;
                    }
                }
                stError = $"The text list '{stList}' has no ID '{stId}'.";
                return null;
            }
            stError = $"There is no text list '{stList}'.";
            return null;
        }
    }
}
