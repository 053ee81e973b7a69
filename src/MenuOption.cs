/*
 * Carries the scene name that Menu loads when this option is confirmed.
 */
using UnityEngine;

public class MenuOption : MonoBehaviour
{
    public string scene;
}
