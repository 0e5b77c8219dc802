// Stands in for the Unity engine (UnityEngine): Rigidbody, which keeps its values (there is no physics step).
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        const float Step = 0.02f; // Unity's default fixed time step, for continuous forces

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }

        public void AddTorque(Vector3 torque) { angularVelocity += Change(torque, ForceMode.Force); }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Step;
                default: return f * Step / mass;
            }
        }
    }
}
