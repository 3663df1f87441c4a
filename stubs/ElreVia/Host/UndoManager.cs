// Stand-in for the host platform: the undo history of a project. The stand-in's object manager
// undoes nothing; the history keeps the compound actions (one undo step each) in order.
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public class UndoManager : IUndoManager
    {
        private readonly Stack<string> _open = new Stack<string>();

        /// <summary>The compound actions ended, in order.</summary>
        public List<string> Steps { get; } = new List<string>();

        public void BeginCompoundAction(string stDescription) => _open.Push(stDescription);

        public void EndCompoundAction()
        {
            if (_open.Count == 0)
                throw new InvalidOperationException("No compound action is open.");
            string stDescription = _open.Pop();
            if (_open.Count == 0)
                Steps.Add(stDescription);
        }
    }
}
