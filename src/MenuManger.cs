/*
 * Only holds the static flag Now, one value for the whole program.
 */
using UnityEngine;

public class MenuManger : MonoBehaviour {

    public static bool Now;
}
