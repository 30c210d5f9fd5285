/*
 * Plays one business day against the saved profile from the command line. On the first run SetUp
 * names and brands a new restaurant, fills its menu, places a stove, sets a zone and hires a cook.
 * Each day then runs in a fixed order: validate the menu, open the day state machine, and loop
 * over orders while service is open. Each order either ends in a customer evaluation or is
 * refused. The day ends with wages, progression and economy results, rival rankings and a save.
 * Each later run on the same folder loads that save instead of calling SetUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KitchenRivals.Persistence;
using KitchenRivals.Simulation;
using UnityEngine;

namespace KitchenRivals.Example
{
    /// <summary>
    /// Does the game scripts' part: loads the shared profile, plays one business day and saves it.
    /// Each run on the same folder plays the next day.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Keyed by recipe id; ToDictionary throws if two recipes share an id. The day loop and
        /// weights index this by each menu item's recipeId, so every menu recipe must appear here.
        /// </summary>
        private static readonly Dictionary<string, RecipeDefinition> Recipes = new[]
        {
            new RecipeDefinition { id = "ramen", displayName = "Ramen", basePrice = 12, ingredientCost = 4, patienceSeconds = 30f, difficulty = 0.6f, cuisineTags = { "noodles" },
                ingredients = { new IngredientRequirement { ingredientId = "noodle", requiredState = PreparationState.Cooked }, new IngredientRequirement { ingredientId = "onion", requiredState = PreparationState.Cut, amount = 2 } } },
            new RecipeDefinition { id = "soup", displayName = "Soup", basePrice = 8, ingredientCost = 3, patienceSeconds = 45f, difficulty = 0.3f, cuisineTags = { "comfort" },
                ingredients = { new IngredientRequirement { ingredientId = "broth", requiredState = PreparationState.Cooked } } }
        }.ToDictionary(recipe => recipe.id);
        private static readonly Dictionary<string, EquipmentDefinition> Equipment = new Dictionary<string, EquipmentDefinition>
        {
            ["stove"] = new EquipmentDefinition { id = "stove", displayName = "Stove", width = 2, purchasePrice = 120, sellPrice = 60 }
        };
        /// <summary>
        /// The same definition is hired in SetUp and charged for wages after service.
        /// </summary>
        private static readonly EmployeeDefinition Cook = new EmployeeDefinition { id = "cook", displayName = "Mika", role = StaffRole.Cook, hiringCost = 80, dailyWage = 20 };
        private static readonly CustomerArchetype Customer = new CustomerArchetype { id = "student", displayName = "Student", budget = 12, likedTags = { "noodles" } };
        private static readonly CityTrend Trend = new CityTrend { id = "noodle-week", displayName = "Noodle week", favoredTag = "noodles" };
        private static readonly RestaurantLayoutConfig Layout = new RestaurantLayoutConfig { requiredAccessCells = { new GridCell(11, 9) } };

        public static int Main(string[] args)
        {
            // Any argument count other than one prints usage and exits with code 2 before anything
            // is read or written.
            if (args.Length != 1) { Console.Error.WriteLine("Usage: KitchenRivals.Example <save folder>"); return 2; }
            // Points the stub's save folder at the argument before the profile is initialised, so
            // the load and the final Save use the same folder.
            Application.persistentDataPath = args[0];
            var profile = ProfileService.Initialize();
            if (ProfileService.HasSavedProfile) { Console.WriteLine($"Loaded {profile.DisplayName}: day {profile.currentDay}, {profile.coins} coins."); }
            else { SetUp(profile); }

            // Checks the menu against between 1 and 4 items. The result is only printed, and the
            // day is played whatever it says.
            var menu = MenuPricing.Validate(profile.menu, Recipes, profile.unlockedRecipeIds, 1, 4);
            Console.WriteLine($"Menu valid: {menu.isValid}, average price {menu.averagePrice}, ingredient cost {menu.totalIngredientCost}.");
            // Service lasts 150 seconds, and the loop below spends 15 seconds per order. That
            // gives roughly ten orders per day if service closes when the timer reaches zero.
            var day = new BusinessDayStateMachine(profile.currentDay, new BusinessDayConfig { serviceDurationSeconds = 150f });
            // DayNumber is read when each phase fires, not when the handler is attached.
            day.PhaseChanged += phase => Console.WriteLine($"Day {day.DayNumber}: {phase}");
            day.BeginPreparation();
            day.OpenRestaurant();

            var ledger = new DayLedger();
            var evaluations = new List<CustomerEvaluation>();
            var orders = new OrderQueue(3, profile.currentDay);
            // Expired orders are only counted in the ledger. They add no cost and no evaluation.
            orders.OrderExpired += order => { ledger.RecordExpiredOrder(); Console.WriteLine($"Order {order.sequence} ({order.recipeId}) expired."); };
            var offered = profile.menu.Where(item => item.enabled).ToList();
            var dishes = offered.Select(item => Recipes[item.recipeId]).ToList();
            // The float cast avoids integer division, and Math.Max guards a zero price. With the
            // SetUp menu, ramen weighs 12 / 14 ≈ 0.857 and soup weighs 8 / 9 ≈ 0.889, so
            // overpriced dishes are drawn less often.
            var weights = offered.Select(item => (float)Recipes[item.recipeId].basePrice / Math.Max(1, item.price)).ToList();
            while (day.Phase == BusinessDayPhase.Open)
            {
                orders.TryAdd(dishes, weights);
                // Works on the newest entry in ActiveOrders.
                var order = orders.ActiveOrders[^1];
                var recipe = Recipes[order.recipeId];
                // Charges the enabled menu price, not the recipe's basePrice; First takes the
                // earliest enabled entry for that recipe.
                var price = offered.First(item => item.recipeId == recipe.id).price;
                // The plate copies each requirement's ingredient, state and amount, so it matches
                // the recipe exactly unless changed below.
                var plate = new PlateSnapshot { ingredients = recipe.ingredients.Select(requirement => new IngredientPortion { ingredientId = requirement.ingredientId, state = requirement.requiredState, amount = requirement.amount }).ToList() };
                // Every third sequence number (3, 6, 9, …) burns the first ingredient. That plate
                // is meant to fail TryComplete and exercise the refusal path.
                if (order.sequence % 3 == 0) { plate.ingredients[0].state = PreparationState.Burned; }
                if (orders.TryComplete(order.sequence, recipe, plate))
                {
                    // The fourth argument is the share of patience left. For example, a ramen
                    // order with 15 of its 30 seconds remaining passes 0.5.
                    var evaluation = CustomerDemandEvaluator.Evaluate(Customer, recipe, price, Trend, order.remainingPatienceSeconds / recipe.patienceSeconds, 0.6f);
                    evaluations.Add(evaluation);
                    // Quality falls with difficulty: ramen gives 1 − 0.6 × 0.2 = 0.88 and soup
                    // gives 0.94.
                    ledger.RecordOrder(price, recipe.ingredientCost, 1f - recipe.difficulty * 0.2f, evaluation.satisfaction);
                    Console.WriteLine($"Served order {order.sequence} ({recipe.displayName}) for {price}: {string.Join(", ", evaluation.reasons)}.");
                }
                else
                {
                    // The refused plate's ingredient cost is booked as waste. No revenue is
                    // recorded for it.
                    ledger.RecordIncorrectOrder(recipe.ingredientCost);
                    Console.WriteLine($"Order {order.sequence} ({recipe.displayName}): burned plate refused.");
                }
                // The queue and the day are advanced by the same 15 seconds, so order patience and
                // the service timer stay in step.
                orders.Advance(15f);
                day.Advance(15f);
            }

            ledger.RecordWages(StaffRoster.CalculateDailyWages(profile, new[] { Cook }));
            day.PublishResults();
            Console.WriteLine($"Revenue {ledger.grossRevenue}, costs {ledger.TotalCosts}, net {ledger.NetProfit}; {ledger.correctOrders} served, {ledger.incorrectOrders} refused, {ledger.expiredOrders} expired.");
            // Never less than 1, so the two averages below are 0 instead of a division by zero
            // when nobody was served.
            var served = Math.Max(1, evaluations.Count);
            // Consistency is served orders over all orders; for example, 7 served, 2 refused and 1
            // expired gives 0.7.
            var progression = ProgressionCalculator.Calculate(new ProgressionInput
            {
                averageFoodQuality = ledger.AverageQuality,
                recipeDifficulty = dishes.Average(recipe => recipe.difficulty),
                consistency = ledger.correctOrders / (float)Math.Max(1, ledger.correctOrders + ledger.incorrectOrders + ledger.expiredOrders),
                valueRating = evaluations.Sum(evaluation => evaluation.valueRating) / served,
                tasteAlignment = evaluations.Sum(evaluation => evaluation.tasteAlignment) / served,
                serviceRating = ledger.AverageSatisfaction,
                atmosphereRating = 0.6f
            });
            // Applied before Complete. From here on profile.currentDay is the value printed as the
            // next day.
            RestaurantEconomy.ApplyDayResult(profile, ledger, progression);
            day.Complete();

            // Rivals are not saved. They are rebuilt each run from the same start values and
            // replayed below.
            var rivals = new List<RivalRestaurantState>
            {
                new RivalRestaurantState { id = "golden-wok", displayName = "Golden Wok", culinaryPrestige = 0.45f, citizenPreference = 0.5f, dailyGrowth = 0.02f },
                new RivalRestaurantState { id = "chez-nora", displayName = "Chez Nora", culinaryPrestige = 0.6f, citizenPreference = 0.35f, dailyGrowth = 0.01f }
            };
            // Replays one AdvanceRivals step for each day from 1 up to currentDay − 1, so the
            // rivals match the day the profile has reached.
            for (var dayNumber = 1; dayNumber < profile.currentDay; dayNumber++) { RivalRanking.AdvanceRivals(rivals, dayNumber, 7); }
            foreach (var entry in RivalRanking.Build(profile, rivals)) { Console.WriteLine($"#{entry.rank} {entry.displayName}: {entry.rankingScore:0.000}"); }
            Console.WriteLine($"Run: {RunOutcome.Evaluate(profile)}; {profile.coins} coins, next day {profile.currentDay}.");
            // Saved last, so a run that throws earlier leaves the previous save for the next run.
            ProfileService.Save(profile);
            return 0;
        }

        /// <summary>
        /// Runs only when no saved profile exists. It spends coins on the stove and the hire, and
        /// prints each step's result.
        /// </summary>
        private static void SetUp(RestaurantProfile profile)
        {
            // Per the branding tests, runs of spaces collapse, angle brackets are dropped and the
            // ends are trimmed.
            profile.restaurantName = RestaurantBranding.SanitizeName("  Blue   Fork <Bistro>  ");
            profile.branding.colorKey = RestaurantBranding.PaletteKey(4);
            profile.branding.logoKey = RestaurantBranding.LogoKey(2);
            Console.WriteLine($"New restaurant {profile.DisplayName} [{profile.BrandMonogram}], {RestaurantBranding.PaletteLabel(4)}, {RestaurantBranding.LogoLabel(profile.BrandLogoIndex)}.");
            // Unlocks every recipe in the catalogue, so the menu validation above finds no locked
            // recipe.
            profile.unlockedRecipeIds.AddRange(Recipes.Keys);
            profile.menu.Add(new MenuItemState { recipeId = "ramen", price = 14, enabled = true });
            profile.menu.Add(new MenuItemState { recipeId = "soup", price = 9, enabled = true });
            // Places the stove at cell (0, 0) with two quarter turns; only the reason text is
            // shown, success or not.
            Console.WriteLine(RestaurantLayoutEditor.TryPlace(profile, Layout, Equipment, "stove", "stove-1", 2, 0, 0).reason);
            Console.WriteLine($"Dining zone set: {RestaurantZoning.TrySetZone(profile, Layout, 5, 5, LayoutZoneType.Dining)}.");
            Console.WriteLine(StaffRoster.TryHire(profile, Cook, "cook-1").reason);
        }
    }
}
