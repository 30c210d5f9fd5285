/*
 * Drives one restaurant day through the phases Preparation, Open, Closing, Results and Completed,
 * starting from NotStarted. Every public step goes through Transition, which throws if called from
 * the wrong phase and raises PhaseChanged once the phase is set, so callers must run the steps in
 * that order. While Open, Advance counts down the service timer and moves to Closing by itself at
 * zero, and CloseEarly does the same at once. The config supplies the service length and is
 * validated in the constructor.
 */
using System;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    [Serializable]
    public sealed class BusinessDayConfig
    {
        public float serviceDurationSeconds = 600f;
        public int startingCustomerCapacity = 5;

        public void Validate()
        {
            DomainGuard.InRange(serviceDurationSeconds, 30f, 3600f, nameof(serviceDurationSeconds));
            DomainGuard.NonNegative(startingCustomerCapacity, nameof(startingCustomerCapacity));
        }
    }

    public sealed class BusinessDayStateMachine
    {
        private readonly BusinessDayConfig config;
        public event Action<BusinessDayPhase> PhaseChanged;

        public BusinessDayPhase Phase { get; private set; }
        public float RemainingServiceSeconds { get; private set; }
        public int DayNumber { get; }

        public BusinessDayStateMachine(int dayNumber, BusinessDayConfig config)
        {
            // Day numbers below 1, including zero and negatives, become 1.
            DayNumber = Math.Max(1, dayNumber);
            this.config = config ?? throw new ArgumentNullException(nameof(config));
            config.Validate();
            RemainingServiceSeconds = config.serviceDurationSeconds;
        }

        public void BeginPreparation()
        {
            Transition(BusinessDayPhase.NotStarted, BusinessDayPhase.Preparation);
        }

        public void OpenRestaurant()
        {
            Transition(BusinessDayPhase.Preparation, BusinessDayPhase.Open);
            // The timer restarts on opening, so a 600-second service always begins with the full
            // 600.
            RemainingServiceSeconds = config.serviceDurationSeconds;
        }

        public void Advance(float unscaledDeltaSeconds)
        {
            // Ticks outside Open and zero or negative deltas are ignored, so the timer runs only
            // during service.
            if (Phase != BusinessDayPhase.Open || unscaledDeltaSeconds <= 0f) { return; }

            // Clamped at zero: with 2 seconds left and a 5-second tick, the timer reads 0 and the
            // day closes.
            RemainingServiceSeconds = Math.Max(0f, RemainingServiceSeconds - unscaledDeltaSeconds);
            if (RemainingServiceSeconds <= 0f)
            { Transition(BusinessDayPhase.Open, BusinessDayPhase.Closing); }
        }

        public void CloseEarly()
        {
            Transition(BusinessDayPhase.Open, BusinessDayPhase.Closing);
        }

        public void PublishResults()
        {
            Transition(BusinessDayPhase.Closing, BusinessDayPhase.Results);
        }

        public void Complete()
        {
            Transition(BusinessDayPhase.Results, BusinessDayPhase.Completed);
        }

        private void Transition(BusinessDayPhase required, BusinessDayPhase next)
        {
            if (Phase != required)
            { throw new InvalidOperationException($"Cannot transition from {Phase} to {next}; expected {required}."); }

            Phase = next;
            // Handlers run after Phase is updated, so they see the new phase.
            PhaseChanged?.Invoke(Phase);
        }
    }
}
