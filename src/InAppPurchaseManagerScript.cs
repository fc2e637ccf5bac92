/*
 * Empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

public class InAppPurchaseManagerScript : MonoBehaviour
{
}
