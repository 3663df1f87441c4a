/*
 * Groups the ApplicationResult objects found for one application and gives them a dotted display
 * name. A single ObservableCollection backs AppResults, Results and AllResults, so merges or
 * removals done through AppResults show in all three. NeedsInteraction and OverallState are worked
 * out through ResultHelper on every read rather than stored.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.ElreVia.DralaTia.ViewModel;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using _3S.ElreVia.ApplicationObject;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
    public class AppResultSet : Observable, IResultSet
    {
        private IApplicationObject _application;
        private ObservableCollection<ApplicationResult> _results;
        private string _displayName;

        public AppResultSet(IApplicationObject application, IEnumerable<ApplicationResult> results)
        {
            _application = application;
            _results = new ObservableCollection<ApplicationResult>(results);

            // build a display name for the results set
            var tokens = new List<string>();

            IApplicationObject temp = _application;

            // Walks upward: each pass records the current object's name, then asks ProjectHelper
            // for the IApplicationObject above it and stops at null. The list is then reversed so
            // the outermost name comes first; for example, Child inside Parent gives Parent.Child.
            do
            {
                tokens.Add(temp.MetaObject.Name);

                temp = ProjectHelper.FindObjectAbove<IApplicationObject>(temp.MetaObject.ObjectGuid);
            }
            while (temp != null);

            tokens.Reverse();

            _displayName = string.Join(".", tokens);
        }

        public IApplicationObject Application => _application;

        public IList<ApplicationResult> AppResults => _results;

        public string DisplayName => _displayName;

        public void RemoveInsignificantResults()
        {
            ResultHelper.RemoveInsignificantResults(_results);
        }

        public bool NeedsInteraction => ResultHelper.AggregateNeedsInteraction(_results);

        public State OverallState => ResultHelper.CalculateOverallState(_results);

        public IEnumerable<CheckResult> Results => _results;

        public IList<CheckResult> AllResults => _results.Cast<CheckResult>().ToArray();
    }
}
