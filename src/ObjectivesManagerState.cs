using UnityEngine;

/// <summary>
/// Defines the state of the ObjectivesManager.
/// INACTIVE: The manager is not active right now to get informed about user logic. This is needed for the multi table events which may contain multiple tables, but the user logic only takes place in the hero's table.
/// IDLE_WITH_OBJECTIVES: The manager is not doing anything, but the user has current objectives assigned.
/// IDLE_WITHOUT_OBJECTIVES: The manager is not doing anything and the user does not have any objectives.
/// IN_PROGRESS: The manager has compeleted objectives.
/// COMPLETED: All objectives are completed.
/// FAILED: The required time for the objectives is over and the user lost them.
/// </summary>
public enum ObjectivesManagerState
{
    /// <summary>
    /// INACTIVE is zero, so an unset field defaults to the inactive state.
    /// </summary>
    INACTIVE,
    IDLE_WITH_OBJECTIVES, IDLE_WITHOUT_OBJECTIVES, IN_PROGRESS, COMPLETED, FAILED
}
