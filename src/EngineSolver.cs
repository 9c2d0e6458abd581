/*
 * Holds the engine-reset flag that EngineHazard sets and MasterBrain clears.
 */
using UnityEngine;

public class EngineSolver : MonoBehaviour
{
	public bool ResetEningeModule = false;
}
