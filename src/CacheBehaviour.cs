using UnityEngine;

/// <summary>
/// MonoBehaviour with cached lookups of the components on the same object. Each is fetched on
/// first use and again if it was destroyed.
/// </summary>
public class CacheBehaviour : MonoBehaviour
{
    private Rigidbody _rigidbody;
    private Collider _collider;
    protected Animator _animator;

    public Rigidbody rigidbody
    {
        get
        {
            if (!_rigidbody)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }
            return _rigidbody;
        }
    }

    public Collider collider
    {
        get
        {
            if (!_collider)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    public virtual Animator animator
    {
        get
        {
            if (!_animator)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }
}
