/*
 * Moves a fired projectile and destroys it once it travels farther than maxDistance from where
 * Shoot was called. On hitting a non-trigger collider other than its source, it lets any
 * ProjectileTarget there handle the hit, notifies the onHit listeners, and destroys itself.
 */
using System.Collections.Generic;
using Game.Level.Model;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Level.Components
{
  public class ProjectileController : MonoBehaviour
  {
    public int damage;
    public float maxDistance;

    public List<ProjectileAttribute> attributes;
    public GameObject source;
    public UnityEvent<ProjectileController, ProjectileTarget> onHit;

    private Rigidbody2D _body;
    private Vector2 _start;

    private void Awake()
    {
      _body = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Must be called after instantiation, because this records the start point used by the range
    /// check.
    /// </summary>
    public void Shoot(Vector2 velocity)
    {
      _start = _body.position;
      _body.velocity = velocity;
    }

    private void Update()
    {
      DestroyIfExpired();
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
      // Trigger colliders are passed through without effect.
      if (col.isTrigger) return;

      var other = col.gameObject;
      // Stops the projectile from hitting the object that fired it.
      if (other == source) return;

      var target = other.GetComponent<ProjectileTarget>();
      if (target != null)
      {
        target.HandleProjectile(this);
        // The target handles the hit before the listeners run.
        onHit.Invoke(this, target);
      }

      // Any non-trigger collider stops the projectile, whether or not it is a target.
      Destroy(gameObject);
    }

    private void DestroyIfExpired()
    {
      if ((_body.position - _start).magnitude > maxDistance) Destroy(gameObject);
    }
  }
}
