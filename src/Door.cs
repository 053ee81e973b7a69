/*
 * Holds only a public Transform reference, with no behavior of its own.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public Transform opposite;
}
