using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;

namespace FenveZa.Application.TraceWatchlist.Commands
{
    public partial class AddTraceWatchCommand
    {
        /// <summary>
        /// The selection of the editor in front: the expression at its selected range (the
        /// top-most one, else the selected source text), the edited object, the precompile context
        /// the expression was found in, the selection's position and the names selected in the
        /// editor's declaration table. Nothing when no editor is in front.
        /// </summary>
        private void GetSelection(out string expression, out Guid objectGuid, out IPreCompileContext compileContext, out long offset, out IEnumerable<string> items)
        {
            expression = null;
            objectGuid = Guid.Empty;
            compileContext = null;
            offset = 0;
            items = Enumerable.Empty<string>();

            var editorView = SystemInstances.Engine.Frame.EditorViewInFront;
            if (editorView == null)
            {
                return;
            }

            objectGuid = editorView.ObjectGuid;
            editorView.Editor.GetSelection(out offset, out int length);
            items = GetViewSelectedItems(editorView, out _);

            long line;
            short column;
            PositionHelper.SplitPosition(offset, out line, out column);
            var sourcePosition = new SourcePosition(editorView.ProjectHandle, objectGuid, line, column, (short)length);
            IExprement exprement = SystemInstances.LanguageModelMgr.FindExpressionAtSourcePosition(sourcePosition, WhatToFind.TopMostExpression, out compileContext);
            if (exprement != null)
            {
                expression = exprement.ToString();
            }
            else if (length > 0)
            {
                long position = offset;
                IObject sourceObject = SystemInstances.ObjectMgr.GetObjectToRead(editorView.ProjectHandle, objectGuid).Object;
                expression = sourceObject.GetContentString(ref position, ref length, true);
            }
        }
    }
}
