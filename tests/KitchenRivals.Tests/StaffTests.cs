/*
 * Tests StaffRoster's hiring, wages, role assignment and labels, and how StaffTaskQueue hands out,
 * advances and cancels tasks.
 */
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class StaffTests
    {
        private static readonly EmployeeDefinition Cook = new EmployeeDefinition { id = "ana", displayName = "Ana", role = StaffRole.Cook, hiringCost = 60, dailyWage = 15, effectiveness = 1.5f };
        private static readonly EmployeeDefinition Server = new EmployeeDefinition { id = "ben", displayName = "Ben", role = StaffRole.Service, hiringCost = 50, dailyWage = 12 };

        [Fact]
        public void Roster_HiresChargesAndAddsUpWages()
        {
            var profile = new RestaurantProfile { coins = 200 };

            // The optional last argument acts as the roster size: the default admits one employee
            // and 2 admits a second. Coins go 200 − 60 − 50 = 90.
            var hired = StaffRoster.TryHire(profile, Cook, "ana-1");
            Assert.True(hired.succeeded);
            Assert.Equal("Ana joined the team.", hired.reason);
            Assert.True(StaffRoster.TryHire(profile, Server, "ben-1", 2).succeeded);
            Assert.Equal(90, profile.coins);
            // Null definitions are skipped: 12 + 15 = 27.
            Assert.Equal(27, StaffRoster.CalculateDailyWages(profile, new[] { null, Server, Cook }));

            Assert.Equal("Assigned to Prep Support.", StaffRoster.AssignRole(profile, "ben-1", StaffRole.Prep).reason);
            Assert.Equal(StaffRole.Prep, profile.employees[1].assignedRole);
            Assert.False(StaffRoster.AssignRole(profile, "nobody", StaffRole.Cook).succeeded);
            Assert.Equal(("Cooking Support", "Improves food quality"), (StaffRoster.RoleLabel(StaffRole.Cook), StaffRoster.RoleBenefit(StaffRole.Cook)));
            // An undefined role value falls back to the cleaning label and benefit.
            Assert.Equal(("Cleaning Support", "Improves restaurant atmosphere"), (StaffRoster.RoleLabel((StaffRole)9), StaffRoster.RoleBenefit((StaffRole)9)));
        }

        [Fact]
        public void TryHire_RefusesARepeatAFullRosterAndTooFewCoins()
        {
            var profile = new RestaurantProfile { coins = 100 };
            StaffRoster.TryHire(profile, Cook, "ana-1");

            // The same definition under a new instance id is refused as a repeat even with room
            // for five, so repeats are checked before capacity.
            Assert.Equal("Employee is already hired.", StaffRoster.TryHire(profile, Cook, "ana-2", 5).reason);
            Assert.Equal("The staff roster is full.", StaffRoster.TryHire(profile, Server, "ben-1").reason);
            Assert.Equal("Not enough coins to hire this employee.", StaffRoster.TryHire(profile, Server, "ben-1", 2).reason);
            // Only the first hire was charged: 100 − 60 = 40.
            Assert.Equal((40, 1), (profile.coins, profile.employees.Count));

            // A null entry in a loaded profile does not block hiring.
            var loaded = new RestaurantProfile { coins = 100, employees = { null } };
            Assert.True(StaffRoster.TryHire(loaded, Cook, "ana-1", 2).succeeded);
        }

        [Fact]
        public void Tasks_AreFoundByRoleWorkedAndCancelledOnTheThirdBlockedTry()
        {
            var queue = new StaffTaskQueue();
            var cook = new EmployeeState { instanceId = "ana-1", employeeDefinitionId = "ana", assignedRole = StaffRole.Cook };
            // Chop needs 3 units of work and stir 1; FindWork gives out the earliest matching task
            // and marks it Active.
            var chop = queue.Enqueue(StaffRole.Cook, "board-1", 3f);
            var stir = queue.Enqueue(StaffRole.Cook, "stove-1", 1f);

            Assert.Null(queue.FindWork(new EmployeeState { assignedRole = StaffRole.Service }));
            Assert.Same(chop, queue.FindWork(cook));
            Assert.Equal(StaffTaskStatus.Active, chop.status);
            // Each call adds 1 × the Cook's effectiveness of 1.5, so work reaches 1.5, which is
            // unfinished, and then 3.0, which completes the task.
            Assert.False(queue.Advance(chop, Cook, 1f, true));
            Assert.True(queue.Advance(chop, Cook, 1f, true));
            Assert.Equal((StaffTaskStatus.Completed, 3f), (chop.status, chop.workCompleted));

            // A false last argument marks the try as blocked. The task is offered again after each
            // of the first two tries; the third block hands it to manual fallback, and FindWork
            // stops returning it.
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                Assert.Same(stir, queue.FindWork(cook));
                Assert.False(queue.Advance(stir, Cook, 1f, false));
            }
            Assert.True(queue.RequiresManualFallback(stir));
            Assert.Null(queue.FindWork(cook));
            // A zero work amount is refused by throwing.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => queue.Enqueue(StaffRole.Cook, "stove-1", 0f));
        }
    }
}
