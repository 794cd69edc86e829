/*
 * Compares objects by the x size of their BoxCollider, looked up on first use and cached; SetSize
 * makes the box a cube.
 */
using UnityEngine;

public class Guy : MonoBehaviour {

    BoxCollider _boxCollider;

    BoxCollider boxCollider {
        get {
            // The lookup repeats while no collider has been found.
            if (_boxCollider == null) {
                _boxCollider = GetComponent<BoxCollider>();
            }
            return _boxCollider;
        }
    }

    float GetSize() {
        return this.boxCollider.size.x;
    }

    void SetSize(float size) {
        this.boxCollider.size = new Vector3(size, size, size);
    }

    public bool IsBiggerThan(Guy guy) {        
        return GetSize() > guy.GetSize();
    }

    private void OnTriggerEnter(Collider collider)
    {        
        Debug.Log("hi");
    }
}
