/*
 * A Prism pub-sub event whose arguments pair an Entity with a tray id string; both properties are
 * settable and start as null.
 */
using Galmeren.EntityComponentSystem;
using Prism.Events;

namespace Galmeren.DiceRoller.Events
{
    public class DieInTraySelectedEvent : PubSubEvent<DieInTraySelectedEventArgs> { }

    public class DieInTraySelectedEventArgs
    {
        public Entity Entity { get; set; }
        public string TrayId { get; set; }
    }
}
