/*
 * Holds the gate-reset flag that MasterBrain reads and clears each tick.
 */
using UnityEngine;

public class BigGateSolver : MonoBehaviour
{
	public bool ResetBitGateModule;
}
