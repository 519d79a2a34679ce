/*
 * Records each component's runtime class name, so subclasses report their own name.
 */
namespace Galmeren.EntityComponentSystem
{
    public class Component
    {
        public string ComponentType { get; set; }

        public Component()
        {
            SetComponentType();
        }

        protected void SetComponentType()
        {
            ComponentType = GetType().Name;
        }
    }
}
