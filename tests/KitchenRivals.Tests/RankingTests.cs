/*
 * Tests RivalRanking: seeded drift of rival scores, the joint ordering of player and rivals,
 * tie-breaking, the player's rank written back and the RunOutcome that follows. Rivals ends with a
 * null, and the rankings below list only the two real rivals.
 */
using System.Collections.Generic;
using System.Linq;
using KitchenRivals.Simulation;
using Xunit;

namespace KitchenRivals.Tests
{
    public sealed class RankingTests
    {
        private static List<RivalRestaurantState> Rivals() => new List<RivalRestaurantState>
        {
            new RivalRestaurantState { id = "b-rival", displayName = "Bistro", culinaryPrestige = 0.6f, citizenPreference = 0.4f, dailyGrowth = 0.03f },
            new RivalRestaurantState { id = "a-rival", displayName = "Atelier", culinaryPrestige = 0.5f, citizenPreference = 0.5f, dailyGrowth = 0.5f },
            null
        };

        [Fact]
        public void Ranking_DriftsRivalsBySeedSortsAndEndsTheRun()
        {
            var first = Rivals();
            var second = Rivals();
            // Identical lists with the same two arguments must drift identically.
            RivalRanking.AdvanceRivals(first, 3, 7);
            RivalRanking.AdvanceRivals(second, 3, 7);
            Assert.Equal(first.Take(2).Select(r => (r.culinaryPrestige, r.citizenPreference)), second.Take(2).Select(r => (r.culinaryPrestige, r.citizenPreference)));
            Assert.InRange(first[1].culinaryPrestige, 0.579f, 0.581f);

            // A blank name shows as "My Restaurant". Rank 1 gives Victory even with zero coins,
            // though zero coins with the default rank gave GameOver in ProgressionTests.
            var player = new RestaurantProfile { profileId = "player", restaurantName = " ", culinaryPrestige = 1f, citizenPreference = 0.9f, coins = 0 };
            var ranking = RivalRanking.Build(player, first);
            Assert.Equal(new[] { "player", "a-rival", "b-rival" }, ranking.Select(entry => entry.id));
            Assert.Equal(new[] { 1, 2, 3 }, ranking.Select(entry => entry.rank));
            Assert.Equal("My Restaurant", ranking[0].displayName);
            Assert.Equal((1, GameRunState.Victory), (player.neighborhoodRank, RunOutcome.Evaluate(player)));
        }

        [Fact]
        public void Build_BreaksTiesByIdAndWritesThePlayersRank()
        {
            var rivals = Rivals();
            // Bistro now equals Atelier, and the player's 0.2 and 0.8 also average 0.5, so all
            // three tie and are ordered by id.
            rivals[0].culinaryPrestige = 0.5f;
            rivals[0].citizenPreference = 0.5f;
            var player = new RestaurantProfile { profileId = "c-player", culinaryPrestige = 0.2f, citizenPreference = 0.8f, coins = 3 };

            var ranking = RivalRanking.Build(player, rivals);
            Assert.Equal(new[] { "a-rival", "b-rival", "c-player" }, ranking.Select(entry => entry.id));
            Assert.Equal((3, GameRunState.Playing), (player.neighborhoodRank, RunOutcome.Evaluate(player)));
            // 1.4 is taken as 1: (0.6 + 1) / 2 = 0.8.
            Assert.Equal(0.8f, RivalRanking.ScoreFor(0.6f, 1.4f), 5);
            Assert.Equal(GameRunState.Playing, RunOutcome.Evaluate(null));
        }
    }
}
