/*
 * Holds the reactor-reset flag that ReaktorHazard sets and MasterBrain clears.
 */
using UnityEngine;

public class ReaktorSolver : MonoBehaviour
{
	public bool ResetReaktorModule;
}
