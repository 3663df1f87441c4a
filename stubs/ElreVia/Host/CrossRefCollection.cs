// Stand-in for the host platform: the cross references of one object, each with its operation, in
// the order they were added.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Refactoring;

namespace _3S.ElreVia.Host
{
    public class CrossRefCollection : ICrossRefCollection
    {
        private readonly List<KeyValuePair<ICrossReferenceNode, IRefactoringOperation>> _refs = new List<KeyValuePair<ICrossReferenceNode, IRefactoringOperation>>();

        public void Add(ICrossReferenceNode node, IRefactoringOperation operation)
        {
            _refs.Add(new KeyValuePair<ICrossReferenceNode, IRefactoringOperation>(node, operation));
        }

        public IRefactoringOperation this[ICrossReferenceNode node] => _refs.First(r => r.Key == node).Value;

        public IDictionary<long, ICrossRefCollection> SplitByPositionId()
        {
            var split = new Dictionary<long, ICrossRefCollection>();
            foreach (var r in _refs)
            {
                if (!split.TryGetValue(r.Key.Position, out ICrossRefCollection part))
                    split[r.Key.Position] = part = new CrossRefCollection();
                ((CrossRefCollection)part).Add(r.Key, r.Value);
            }
            return split;
        }

        public IEnumerator<ICrossReferenceNode> GetEnumerator() => _refs.Select(r => r.Key).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
