// Stand-in for the billing plugin's message receiver: the stand-in billing answers directly, so nothing is sent here.
using UnityEngine;

public class IAPListenerScript : MonoBehaviour
{
}
