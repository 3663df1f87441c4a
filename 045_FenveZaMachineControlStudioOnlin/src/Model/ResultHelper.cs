/*
 * Shared result-list logic for the result sets and the results dialog: folding a rerun's results
 * into a shown list, pruning results not worth showing, reducing a list to one state or one
 * interaction flag, and pushing suppression choices back to the OnlineRuleService.
 */
using System;
using System.Collections.Generic;
using FenveZa.ElreVia.DralaTia.ViewModel;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;

namespace FenveZa.MachineControlStudio.OnlineRuleService.Model
{
    internal static class ResultHelper
    {
        /// <summary>
        /// Stops at the first result that needs interaction; an empty sequence gives false.
        /// </summary>
        public static bool AggregateNeedsInteraction(IEnumerable<CheckResult> results)
        {
            foreach (CheckResult result in results)
            {
                if (result.NeedsInteraction)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates originalResults in place. A new result whose rule Id is already listed takes
        /// over that slot and inherits its suppression flag, whatever its state. An unlisted one is
        /// appended only if it is a Problem, or an Information that is not suppressible or not
        /// suppressed. Listed results missing from newResults stay. Example: original [A
        /// suppressed, B] and new [A', C Problem, D NoProblem] give [A' suppressed, B, C].
        /// </summary>
        public static void MergeResults<T>(IList<T> originalResults, IEnumerable<T> newResults) where T : CheckResult
        {
            var oldResultIndexMap = new Dictionary<Guid, int>();

            // first update the ids with the indices
            for (int i = 0; i < originalResults.Count; i++)
            {
                // Dictionary.Add throws on a repeated key, so originalResults must not hold two
                // results with the same Id.
                oldResultIndexMap.Add(originalResults[i].Id, i);
            }

            // for each product...
            foreach (T newProductResult in newResults)
            {
                int oldResultIndex;
                if (oldResultIndexMap.TryGetValue(newProductResult.Id, out oldResultIndex))
                {
                    // same rule id, preserve suppression state in new results
                    newProductResult.IsSuppressed = originalResults[oldResultIndex].IsSuppressed;

                    originalResults[oldResultIndex] = newProductResult;
                }
                else
                {
                    // unrecognized result
                    if (newProductResult.Result.ResultState == State.Problem)
                    {
                        originalResults.Add(newProductResult);
                    }
                    else if (newProductResult.Result.ResultState == State.Information)
                    {
                        // if it isn't a suppressible warning, or it is suppressible and not suppressed, then add it
                        // have to check suppressed here in case the user supressed the result when it appeared
                        // during the download process, rather than now
                        if (!newProductResult.Metadata.WarningsSuppressable || !newProductResult.IsSuppressed)
                        {
                            originalResults.Add(newProductResult);
                        }
                    }
                    // else problem state == no problem
                }
            }
        }

        /// <summary>
        /// Only suppressible rules are written back, each with its result's current IsSuppressed
        /// flag.
        /// </summary>
        public static void UpdateSuppressionStates(OnlineRuleService service, IEnumerable<CheckResult> results)
        {
            foreach (CheckResult result in results)
            {
                if (result.Metadata.WarningsSuppressable)
                {
                    service.SetWarningsSuppression(result.Metadata, result.IsSuppressed);
                }
            }
        }

        /// <summary>
        /// Keeps the highest State by the enum's numeric order, starting from NoProblem, so an
        /// empty list reports NoProblem.
        /// </summary>
        public static State CalculateOverallState(IEnumerable<CheckResult> results)
        {
            State overallState = State.NoProblem;

            foreach (CheckResult result in results)
            {
                if (result.Result.ResultState > overallState)
                {
                    overallState = result.Result.ResultState;
                }
            }

            return overallState;
        }

        public static void RemoveInsignificantResults<T>(IList<T> resultSet) where T : CheckResult
        {
            int nResults = 0;

            // The index moves on only when a result is kept, because RemoveAt shifts the next
            // result into the same slot. Example: [NoProblem, Problem, suppressed Information]
            // drops index 0, keeps Problem at 0, then drops index 1, leaving [Problem].
            while (nResults < resultSet.Count)
            {
                CheckResult result = resultSet[nResults];

                State state = result.Result.ResultState;

                // remove results in valid device results
                if (state == State.NoProblem)
                {
                    resultSet.RemoveAt(nResults);
                }
                // remove warning which was suppressed
                else if (state == State.Information && result.IsSuppressed)
                {
                    resultSet.RemoveAt(nResults);
                }
                else 
                {
                    ++nResults;
                }
            }
        }
    }
}
