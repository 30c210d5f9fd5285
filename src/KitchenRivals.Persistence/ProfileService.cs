/*
 * Keeps one process-wide profile repository at the default save location, plus the profile loaded
 * from it, and creates both on first use. Callers holding an IProfileRepository use Attach, Read
 * and Write. These go through the shared cache and Save when that reference is the shared
 * repository, and straight to the caller's own repository otherwise. Save replaces the cached
 * profile, writes it, then raises Saved.
 */
using System;
using KitchenRivals.Simulation;
using UnityEngine;

namespace KitchenRivals.Persistence
{
    /// <summary>Shared access to one persisted restaurant profile.</summary>
    public static class ProfileService
    {
        /// <summary>
        /// Cached lazily; cleared by ResetStatics at subsystem registration, with the Saved
        /// listeners, so values do not carry over between play sessions when domain reload is off.
        /// </summary>
        private static ProfileRepository repository;
        /// <summary>
        /// Filled on the first read of Current or by Initialize, and replaced by Save.
        /// </summary>
        private static RestaurantProfile current;
        /// <summary>
        /// ResetStatics leaves this in place. It is used only when the repository is next created.
        /// </summary>
        private static Func<RestaurantProfile> createProfile;

        public static ProfileRepository Repository =>
            repository ?? (repository = ProfileRepository.CreateDefault(createProfile));
        public static RestaurantProfile Current => current ??= Repository.LoadOrCreate();
        public static bool HasSavedProfile => Repository.HasSavedProfile;
        public static event Action<RestaurantProfile> Saved;

        public static bool IsShared(IProfileRepository candidate) =>
            candidate != null && ReferenceEquals(candidate, Repository);

        /// <summary>
        /// Has no effect on an existing repository until Initialize or ResetStatics leads to a new
        /// one.
        /// </summary>
        public static void Configure(Func<RestaurantProfile> factory)
        {
            if (factory != null)
            {
                createProfile = factory;
            }
        }

        public static void Attach(
            ref IProfileRepository target,
            ref RestaurantProfile profile)
        {
            // A missing or shared target is replaced by the shared repository, and any profile the
            // caller passed is overwritten with Current.
            if (target == null || IsShared(target))
            {
                target = Repository;
                profile = Current;
                return;
            }

            // A separate repository keeps the caller's profile and loads only when none was given.
            if (profile == null)
            {
                profile = target.LoadOrCreate();
            }
        }

        public static RestaurantProfile Read(IProfileRepository target)
        {
            return IsShared(target) ? Current : target.LoadOrCreate();
        }

        public static void Write(IProfileRepository target, RestaurantProfile profile)
        {
            if (profile == null)
            {
                return;
            }

            // Only saves through the shared repository update Current and raise Saved.
            if (IsShared(target))
            {
                Save(profile);
            }
            else
            {
                target.Save(profile);
            }
        }

        public static RestaurantProfile Initialize(Func<RestaurantProfile> factory = null)
        {
            Configure(factory);
            repository = ProfileRepository.CreateDefault(createProfile);
            current = repository.LoadOrCreate();
            return current;
        }

        public static void Save(RestaurantProfile profile)
        {
            if (profile == null) return;
            current = profile;
            Repository.Save(profile);
            // Runs only after the write succeeds, and a listener's exception is logged. If the
            // write throws, Current is already replaced and no event is raised.
            try
            {
                Saved?.Invoke(profile);
            }
            catch (Exception exception)
            {
                Debug.LogWarning($"A profile save listener failed: {exception.Message}");
            }
        }

        /// <summary>
        /// Saves the cached profile without loading one. Nothing happens if no profile was ever
        /// loaded or saved.
        /// </summary>
        public static void Save() => Save(current);

        /// <summary>
        /// Runs at SubsystemRegistration, before any scene loads.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetStatics()
        {
            repository = null;
            current = null;
            Saved = null;
        }
    }
}
