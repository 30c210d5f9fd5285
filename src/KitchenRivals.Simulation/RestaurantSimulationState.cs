/*
 * Enumerations shared by the simulation: day phases, color-vision modes and floor zone types.
 */
namespace KitchenRivals.Simulation
{
    public enum BusinessDayPhase { NotStarted, Preparation, Open, Closing, Results, Completed }
    public enum ColorVisionMode { Standard, Protanopia, Deuteranopia, Tritanopia }
    public enum LayoutZoneType { Kitchen, Dining, CustomerQueue }
}
