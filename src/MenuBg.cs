/*
 * Empty component, usable only as a marker on a menu background object.
 */
using UnityEngine;

public class MenuBg : MonoBehaviour
{
}
