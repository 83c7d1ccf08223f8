/*
 * Exposes a read-only AgentSteer for objects that carry one.
 */
using UnityEngine;

public interface IHasAgentSteer {

    AgentSteer agentSteer { get; }
}
