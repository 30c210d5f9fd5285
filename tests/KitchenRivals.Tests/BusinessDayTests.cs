/*
 * Tests for the business day state machine. They check the phase order from Preparation to
 * Completed, how the service timer counts down and stops at zero, and that a call in the wrong
 * phase throws without changing the phase.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class BusinessDayTests
    {
        [Fact]
        public void Day_MovesThroughEveryPhaseAndTheTimerClosesService()
        {
            var day = new BusinessDayStateMachine(0, new BusinessDayConfig { serviceDurationSeconds = 60f });
            var phases = new List<BusinessDayPhase>();
            day.PhaseChanged += phases.Add;

            day.BeginPreparation();
            day.OpenRestaurant();
            // 60 − 45 leaves 15 seconds, and service stays open.
            day.Advance(45f);
            Assert.Equal((BusinessDayPhase.Open, 15f), (day.Phase, day.RemainingServiceSeconds));
            day.Advance(20f);
            // The timer passes zero at 65 seconds, but Closing is recorded once and the remaining
            // time stays at 0, not −10.
            day.Advance(5f);
            day.PublishResults();
            day.Complete();

            // A machine started at day 0 reports day 1 once it has completed.
            Assert.Equal(1, day.DayNumber);
            Assert.Equal(0f, day.RemainingServiceSeconds);
            Assert.Equal(new[] { BusinessDayPhase.Preparation, BusinessDayPhase.Open, BusinessDayPhase.Closing, BusinessDayPhase.Results, BusinessDayPhase.Completed }, phases);
        }

        [Fact]
        public void WrongStep_ThrowsAndLeavesThePhase()
        {
            var day = new BusinessDayStateMachine(3, new BusinessDayConfig());

            Assert.Throws<InvalidOperationException>(() => day.OpenRestaurant());
            day.BeginPreparation();
            // Time spent in Preparation does not open or close anything, so CloseEarly still finds
            // the day not open.
            day.Advance(1000f);
            Assert.Throws<InvalidOperationException>(() => day.CloseEarly());
            Assert.Equal(BusinessDayPhase.Preparation, day.Phase);
            day.OpenRestaurant();
            day.CloseEarly();
            // Complete needs Results first, so calling it from Closing throws and the phase stays
            // Closing.
            Assert.Throws<InvalidOperationException>(() => day.Complete());
            Assert.Equal(BusinessDayPhase.Closing, day.Phase);
        }
    }
}
