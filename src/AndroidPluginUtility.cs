/*
 * Declares an empty plain class with no members or behaviour.
 */
using UnityEngine;

public class AndroidPluginUtility
{
}
