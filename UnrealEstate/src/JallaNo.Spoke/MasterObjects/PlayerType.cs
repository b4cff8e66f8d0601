/*
 * Enumerates three kinds of player: Local, Remote and AI.
 */
using JallaNo.Spoke.FieldObjects;


namespace JallaNo.Spoke.MasterObjects
{
	public enum PlayerType
	{
		Local,
		Remote,
		AI,
	}
}
