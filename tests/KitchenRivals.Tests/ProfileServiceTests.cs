/*
 * Tests the static ProfileService, which caches one shared profile backed by a repository in
 * Application.persistentDataPath. The constructor points that path at a fresh folder and then runs
 * ResetStatics, so each test starts with no cached profile and no listeners. The tests cover
 * initializing from a factory, saving with the Saved notification and surviving a listener that
 * throws. They also check how Read, Write and Attach choose between the shared profile and a
 * separate repository, and what a reset keeps.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using KitchenRivals.Persistence;
using KitchenRivals.Simulation;
using UnityEngine;
using Xunit;

namespace KitchenRivals.Tests
{
    /// <summary>ProfileService is static, so its tests share one class and never run in parallel.</summary>
    public sealed class ProfileServiceTests : IDisposable
    {
        private readonly TempFolder folder = new TempFolder();
        /// <summary>
        /// Backs a repository kept apart from the shared one.
        /// </summary>
        private readonly TempFolder separateFolder = new TempFolder();

        public ProfileServiceTests()
        {
            // Set before the reset so the service stores its file in this test's folder, where the
            // first test looks for it.
            Application.persistentDataPath = folder.Path;
            ResetStatics();
        }

        public void Dispose()
        {
            folder.Dispose();
            separateFolder.Dispose();
        }

        /// <summary>Runs the methods marked for subsystem registration, as the engine does on entering play mode.</summary>
        private static void ResetStatics()
        {
            // Only non-public static methods tagged for SubsystemRegistration are picked, and each
            // one is invoked without arguments.
            foreach (var method in typeof(ProfileService).GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                         .Where(method => method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.LoadType == RuntimeInitializeLoadType.SubsystemRegistration))
            {
                method.Invoke(null, null);
            }
        }

        [Fact]
        public void SharedProfile_IsSavedInThePersistentDataPathAndReloadedAfterAReset()
        {
            var created = new RestaurantProfile { restaurantName = "Shared" };
            RestaurantProfile notified = null;
            Action<RestaurantProfile> listener = profile => notified = profile;

            Assert.Same(created, ProfileService.Initialize(() => created));
            Assert.Same(created, ProfileService.Current);
            Assert.False(ProfileService.HasSavedProfile);
            // The listener is removed in finally so it cannot leak into later tests if Save
            // throws.
            ProfileService.Saved += listener;
            try
            {
                ProfileService.Current.coins = 42;
                ProfileService.Save();
            }
            finally { ProfileService.Saved -= listener; }

            Assert.Same(created, notified);
            Assert.True(File.Exists(Path.Combine(folder.Path, "restaurant-profile.json")));
            Assert.True(ProfileService.HasSavedProfile);
            // The reset drops the cache, so Current is read back from disk as a new object holding
            // 42 coins.
            ResetStatics();
            Assert.NotSame(created, ProfileService.Current);
            Assert.Equal(42, ProfileService.Current.coins);
        }

        [Fact]
        public void Save_StillCountsWhenAListenerThrows()
        {
            var profile = new RestaurantProfile { coins = 7 };
            Action<RestaurantProfile> listener = _ => throw new InvalidOperationException("listener broke");
            var error = new StringWriter();
            var previousError = Console.Error;
            // Console.Error is swapped to capture the logged listener failure and restored in
            // finally; Save should still update Current and write the file.
            Console.SetError(error);
            ProfileService.Saved += listener;
            try { ProfileService.Save(profile); }
            finally
            {
                ProfileService.Saved -= listener;
                Console.SetError(previousError);
            }

            Assert.Contains("listener broke", error.ToString());
            Assert.Same(profile, ProfileService.Current);
            Assert.Equal(7, new ProfileRepository(folder.Path).LoadOrCreate().coins);
        }

        [Fact]
        public void AttachReadAndWrite_UseTheSharedProfileOrTheSeparateRepository()
        {
            IProfileRepository target = null;
            RestaurantProfile attached = new RestaurantProfile();
            // A null repository means the shared one: target is set to it, and attached is
            // replaced by Current even though a profile was passed in.
            ProfileService.Attach(ref target, ref attached);
            Assert.True(ProfileService.IsShared(target));
            Assert.Same(ProfileService.Current, attached);
            Assert.False(ProfileService.IsShared(new ProfileRepository(folder.Path)));

            var replacement = new RestaurantProfile { coins = 11 };
            // Writing through the shared repository replaces Current, as the later Same check
            // confirms.
            ProfileService.Write(target, replacement);
            Assert.Same(replacement, ProfileService.Read(target));

            IProfileRepository separate = new ProfileRepository(separateFolder.Path);
            var own = new RestaurantProfile { coins = 3 };
            ProfileService.Write(separate, own);
            Assert.Same(replacement, ProfileService.Current);
            Assert.Equal(3, ProfileService.Read(separate).coins);
            RestaurantProfile kept = own;
            // For a separate repository, a non-null profile is kept as it is, and a null one is
            // loaded from that repository.
            ProfileService.Attach(ref separate, ref kept);
            Assert.Same(own, kept);
            RestaurantProfile loaded = null;
            ProfileService.Attach(ref separate, ref loaded);
            Assert.Equal(3, loaded.coins);
        }

        [Fact]
        public void ResetStatics_DropsTheCachedProfileAndListenersButKeepsTheConfiguredFactory()
        {
            ProfileService.Configure(() => new RestaurantProfile { restaurantName = "Configured" });
            // The null call should leave the first factory in place, since after a reset the
            // service still builds "Configured".
            ProfileService.Configure(null);
            var first = ProfileService.Current;
            var staleListenerRan = false;
            // Subscribed before the reset, which must drop it so the save below does not run it.
            ProfileService.Saved += _ => staleListenerRan = true;
            ResetStatics();

            ProfileService.Save(ProfileService.Current);
            Assert.False(staleListenerRan);
            Assert.NotSame(first, ProfileService.Current);
            Assert.Equal("Configured", ProfileService.Current.restaurantName);
            Assert.Equal("Configured", ProfileService.Initialize().restaurantName);
        }
    }
}
