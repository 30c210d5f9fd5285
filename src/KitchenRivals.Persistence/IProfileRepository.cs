/*
 * Contract for loading or creating a restaurant profile and saving it.
 */
using KitchenRivals.Simulation;

namespace KitchenRivals.Persistence
{
    public interface IProfileRepository
    {
        RestaurantProfile LoadOrCreate();

        void Save(RestaurantProfile profile);
    }
}
