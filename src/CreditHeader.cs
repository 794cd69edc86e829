/*
 * Holds a header label plus the container that receives nested credit entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditHeader : MonoBehaviour
{
  public Text HeaderName;
  public GameObject ChildrenGameObject;
}
