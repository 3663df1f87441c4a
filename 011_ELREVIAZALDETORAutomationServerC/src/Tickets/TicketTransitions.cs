/*
 * Decides which ticket state changes are allowed. A general table maps each source state to the
 * states it may move to. A second table, keyed by the ticket type string, replaces the general
 * entry for chosen source states of that type. GetValidTransitions checks the type-specific table
 * first, then falls back to the general one, and puts the current state at the front of every
 * result, so staying put counts as valid. IsValidTransition answers a single from/to question on
 * top of it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Tickets
{
    public static class TicketTransitions
    {
        /// <summary>
        /// Complete can only move to Archived, never back to Active. Archived has no entry at all,
        /// so an archived ticket can only keep its state.
        /// </summary>
        private static readonly IReadOnlyDictionary<TicketState, TicketState[]> Transitions =
            new ReadOnlyDictionary<TicketState, TicketState[]>(new Dictionary<TicketState, TicketState[]>
            {
                {TicketState.Active, new[] {TicketState.Rejected, TicketState.RequestFeedback, TicketState.Archived}},
                {TicketState.Complete, new[] {TicketState.Archived}},
                {TicketState.Rejected, new[] {TicketState.Active, TicketState.Archived}},
                {TicketState.RequestFeedback, new[] {TicketState.Active, TicketState.Rejected, TicketState.Archived}}
            });

        // there are some ticket types that have different transition validations
        private static readonly IReadOnlyDictionary<string, IReadOnlyDictionary<TicketState, TicketState[]>>
            TransitionExceptions =
                new ReadOnlyDictionary<string,
                    IReadOnlyDictionary<TicketState, TicketState[]>>(new Dictionary<string,
                        IReadOnlyDictionary<TicketState, TicketState[]>>
                    {
                        {
                            "ResetPasswordTicketEngine",
                            new Dictionary<TicketState, TicketState[]> {{TicketState.Active, new[] {TicketState.Archived}}}
                        }
                    });

        public static TicketState[] GetValidTransitions(TicketState ticketState, string ticketType)
        {
            // Local function that captures ticketState. For Active with targets {Rejected,
            // RequestFeedback, Archived}, it returns {Active, Rejected, RequestFeedback,
            // Archived}.
            TicketState[] AddCurrentTicketState(TicketState[] transitions)
            {
                var allTransitions = new TicketState[transitions.Length + 1];
                allTransitions[0] = ticketState;
                System.Array.Copy(transitions, 0, allTransitions, 1, transitions.Length);
                return allTransitions;
            }

            // try to find exception transitions matching the given ticket type
            if (TransitionExceptions.ContainsKey(ticketType) &&
                TransitionExceptions[ticketType].ContainsKey(ticketState))
            {
                // For ResetPasswordTicketEngine in Active, this yields {Active, Archived}, so
                // Rejected and RequestFeedback are refused for that type. Its other states still
                // use the general table.
                return AddCurrentTicketState(TransitionExceptions[ticketType][ticketState]);
            }

            if (Transitions.ContainsKey(ticketState))
            {
                return AddCurrentTicketState(Transitions[ticketState]);
            }

            // A state with no entry in either table, such as Archived, allows only itself.
            return new[] {ticketState};
        }

        /// <summary>
        /// The from == to check short-circuits before any table lookup. GetValidTransitions already
        /// includes from, so the check changes no result.
        /// </summary>
        public static bool IsValidTransition(TicketState from, TicketState to, string ticketType) =>
            from == to || GetValidTransitions(from, ticketType).Contains(to);
    }
}
