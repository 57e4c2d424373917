/*
 * Base class for moving characters: each frame it asks GetVelocity, applies the result to the
 * Rigidbody2D and flips the sprite to face the horizontal direction. Subclasses override
 * GetVelocity; the base returns zero.
 */
using UnityEngine;

namespace Game.Level.Components
{
    public class Walking : MonoBehaviour
    {
        private Vector2 _velocity;

        protected Rigidbody2D Body;
        protected SpriteRenderer Renderer;

        protected virtual void Awake()
        {
            this.Body = this.GetComponent<Rigidbody2D>();
            this.Renderer = this.GetComponent<SpriteRenderer>();
        }

        protected virtual void Update()
        {
            this._velocity = GetVelocity();
            this.Body.velocity = this._velocity;

            // Horizontal speeds within 0.01 of zero leave the facing unchanged.
            if (this._velocity.x < -0.01f)
            {
                this.Renderer.flipX = false;
            }
            else if (this._velocity.x > 0.01f)
            {
                this.Renderer.flipX = true;
            }
        }

        protected virtual Vector2 GetVelocity()
        {
            return Vector2.zero;
        }
    }
}
