/*
 * An empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;

using Parse;
using Server;

public class ParseVersionChecker : MonoBehaviour 
{
}
