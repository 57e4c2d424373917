// Stand-in for Unity's 2D physics components (Unity is not on these machines). Nothing is simulated
// but motion: Host.Step moves each Rigidbody2D by its velocity, and the host delivers contacts with
// GameObject.SendMessage.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// A contact as the receiving object sees it: rigidbody is the other's, otherRigidbody its own.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(Rigidbody2D rigidbody, Rigidbody2D otherRigidbody)
        {
            this.rigidbody = rigidbody;
            this.otherRigidbody = otherRigidbody;
        }

        public GameObject gameObject => rigidbody.gameObject;

        public Rigidbody2D rigidbody { get; }

        public Rigidbody2D otherRigidbody { get; }
    }
}
