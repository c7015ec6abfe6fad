/*
 * Six states, declared in order from Arrival to Departure.
 */
namespace DeliverynoteOnGlass.Helpers
{
    public enum SwitchState
    {
        Arrival,
        Wait,
        Begin,
        End,
        Duration,
        Departure
    }
}
