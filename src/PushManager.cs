/*
 * Declares a MonoBehaviour named PushManager with no members.
 */
using UnityEngine;

public class PushManager : MonoBehaviour
{
}
