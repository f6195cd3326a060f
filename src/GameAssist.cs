/*
 * Holds inspector references to a star object and a player data controller, plus a static isNewDay
 * flag.
 */
using UnityEngine;

public class GameAssist : MonoBehaviour
{

    public GameObject star;
    public PlayerDataController player;
    public static bool isNewDay;

}
