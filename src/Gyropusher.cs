/*
 * Once active, moves its object along its local z axis at speed units per second every frame.
 * Activate sets active, and only clearing active stops the movement.
 */
using UnityEngine;

public class Gyropusher : MonoBehaviour
{
    public bool active;
    public float speed = 2.5f;

    void Start()
    {

    }

    public void Activate()
    {
        active = true;
    }

    void Update()
    {
        if (active)
        {

            transform.Translate(0, 0, speed * Time.deltaTime);
        }
    }
}
