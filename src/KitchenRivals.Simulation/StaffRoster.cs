/*
 * Manages hired staff and the work they do. StaffRoster hires employees within a roster limit and
 * the coin balance, reassigns their roles and totals daily wages from a definition catalog.
 * StaffTaskQueue keeps tasks in the order they were added and gives an employee the first one
 * matching their role. Each step adds time scaled by effectiveness until the task completes. After
 * repeated unreachable targets the task is cancelled and left for manual handling.
 */
using System;
using System.Collections.Generic;
using KitchenRivals.Core;

namespace KitchenRivals.Simulation
{
    /// <summary>
    /// effectiveness must lie in 0.25..2 and scales task progress in StaffTaskQueue.Advance.
    /// </summary>
    [Serializable] public sealed class EmployeeDefinition { public string id; public string displayName; public StaffRole role; public int hiringCost; public int dailyWage; public float effectiveness = 1f; public void Validate() { DomainGuard.Required(id, nameof(id)); DomainGuard.Required(displayName, nameof(displayName)); DomainGuard.NonNegative(hiringCost, nameof(hiringCost)); DomainGuard.NonNegative(dailyWage, nameof(dailyWage)); DomainGuard.InRange(effectiveness, .25f, 2f, nameof(effectiveness)); } }
    [Serializable] public sealed class EmployeeState { public string instanceId; public string employeeDefinitionId; public StaffRole assignedRole; }
    [Serializable] public sealed class StaffTask { public long sequence; public StaffRole requiredRole; public string targetId; public float workRequired; public float workCompleted; public StaffTaskStatus status; public int blockedAttempts; }
    /// <summary>
    /// Sequence numbers start at 1 and increase with each Enqueue, matching list order.
    /// </summary>
    public sealed class StaffTaskQueue { private readonly List<StaffTask> tasks = new List<StaffTask>(); private long nextSequence = 1; public IReadOnlyList<StaffTask> Tasks => tasks;
        public StaffTask Enqueue(StaffRole role, string targetId, float workRequired) { if (workRequired <= 0f) throw new ArgumentOutOfRangeException(nameof(workRequired)); var task = new StaffTask { sequence = nextSequence++, requiredRole = role, targetId = DomainGuard.Required(targetId, nameof(targetId)), workRequired = workRequired }; tasks.Add(task); return task; }
        /// <summary>
        /// Claims the first queued or blocked task in enqueue order whose role matches and marks it
        /// Active, which is how blocked tasks get retried.
        /// </summary>
        public StaffTask FindWork(EmployeeState employee) { if (employee == null) return null; foreach (var task in tasks) if ((task.status == StaffTaskStatus.Queued || task.status == StaffTaskStatus.Blocked) && task.requiredRole == employee.assignedRole) { task.status = StaffTaskStatus.Active; return task; } return null; }
        /// <summary>
        /// Progress is deltaSeconds times effectiveness, capped at workRequired. For example, a
        /// task needing 5 at effectiveness 1.5 reaches 3 after a 2 s step, then 5 and Completed
        /// after another. An unreachable target sets Blocked, and the third unreachable attempt
        /// sets Cancelled.
        /// </summary>
        public bool Advance(StaffTask task, EmployeeDefinition employee, float deltaSeconds, bool canReachTarget) { if (task == null || employee == null || task.status != StaffTaskStatus.Active || deltaSeconds <= 0f) return false; employee.Validate(); if (!canReachTarget) { task.blockedAttempts++; task.status = task.blockedAttempts >= 3 ? StaffTaskStatus.Cancelled : StaffTaskStatus.Blocked; return false; } task.workCompleted = Math.Min(task.workRequired, task.workCompleted + deltaSeconds * employee.effectiveness); if (task.workCompleted >= task.workRequired) { task.status = StaffTaskStatus.Completed; return true; } return false; }
        /// <summary>
        /// Cancelled tasks are those given up after three blocked attempts.
        /// </summary>
        public bool RequiresManualFallback(StaffTask task) { return task != null && task.status == StaffTaskStatus.Cancelled; } }
    public sealed class StaffManagementResult { public bool succeeded; public string reason; public int remainingCoins; }
    /// <summary>
    /// The default roster cap; TryHire accepts a different cap.
    /// </summary>
    public static class StaffRoster { public const int MaximumEmployees = 1;
        /// <summary>
        /// Checks run in this order: missing candidate, invalid cap (throws), same definition
        /// already hired, definition validity, roster full, then balance. Only after all of them
        /// are coins deducted and the employee added with the definition's role.
        /// </summary>
        public static StaffManagementResult TryHire(RestaurantProfile profile, EmployeeDefinition definition, string instanceId, int maximumEmployees = MaximumEmployees) { if (profile == null) throw new ArgumentNullException(nameof(profile)); if (definition == null) return Fail(profile, "Candidate not found."); if (maximumEmployees < 1) throw new ArgumentOutOfRangeException(nameof(maximumEmployees)); if (profile.employees != null && profile.employees.Exists(e => e != null && e.employeeDefinitionId == definition.id)) return Fail(profile, "Employee is already hired."); definition.Validate(); profile.employees ??= new List<EmployeeState>(); if (profile.employees.Count >= maximumEmployees) return Fail(profile, "The staff roster is full."); if (profile.coins < definition.hiringCost) return Fail(profile, "Not enough coins to hire this employee."); profile.coins -= definition.hiringCost; profile.employees.Add(new EmployeeState { instanceId = DomainGuard.Required(instanceId, nameof(instanceId)), employeeDefinitionId = definition.id, assignedRole = definition.role }); return new StaffManagementResult { succeeded = true, reason = definition.displayName + " joined the team.", remainingCoins = profile.coins }; }
        /// <summary>
        /// Changes only the role used for task matching; hiring cost and wages are unaffected.
        /// </summary>
        public static StaffManagementResult AssignRole(RestaurantProfile profile, string instanceId, StaffRole role) { if (profile == null) throw new ArgumentNullException(nameof(profile)); var employee = profile.employees?.Find(item => item != null && item.instanceId == instanceId); if (employee == null) return Fail(profile, "Employee not found."); employee.assignedRole = role; return new StaffManagementResult { succeeded = true, reason = "Assigned to " + RoleLabel(role) + ".", remainingCoins = profile.coins }; }
        /// <summary>Calculates recurring employee compensation by looking up each current employee's definition in the catalog.</summary>
        public static int CalculateDailyWages(RestaurantProfile profile, IReadOnlyList<EmployeeDefinition> catalog)
        {
            // Employees with no matching definition add nothing. Only the first definition with a
            // matching id counts, and negative wages count as zero.
            if (profile?.employees == null || catalog == null) return 0;
            int total = 0;
            foreach (var employee in profile.employees)
            {
                if (employee == null) continue;
                for (int index = 0; index < catalog.Count; index++)
                {
                    var definition = catalog[index];
                    if (definition == null || definition.id != employee.employeeDefinitionId) continue;
                    total += Math.Max(0, definition.dailyWage);
                    break;
                }
            }
            return total;
        }
        /// <summary>
        /// Any role other than Prep, Cook or Service gets the cleaning label, and RoleBenefit uses
        /// the same mapping.
        /// </summary>
        public static string RoleLabel(StaffRole role) { switch(role){case StaffRole.Prep:return "Prep Support";case StaffRole.Cook:return "Cooking Support";case StaffRole.Service:return "Service Support";default:return "Cleaning Support";} }
        public static string RoleBenefit(StaffRole role) { switch(role){case StaffRole.Prep:return "Reduces ingredient costs";case StaffRole.Cook:return "Improves food quality";case StaffRole.Service:return "Extends customer patience";default:return "Improves restaurant atmosphere";} }
        private static StaffManagementResult Fail(RestaurantProfile profile,string reason){return new StaffManagementResult{succeeded=false,reason=reason,remainingCoins=profile.coins};} }
}
