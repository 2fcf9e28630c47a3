/*
 * Abstract persisted store declaring respawn checking, per-update work and a seconds-returning
 * query.
 */
using UnityEngine;

public abstract class RespawnLogic : SaveDataManager.PartialStore
{
	public abstract void RespawnCheck();

	public abstract void UpdateWhenUpdate();

	public abstract float GetNextFullCharaSec();
}
