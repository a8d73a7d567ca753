/*
 * Asset type for agent configuration, created from the editor's Create menu; it holds one integer.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Agent Configs/Game Agent Config", fileName = "GameAgentConfigSO")]
public class GameAgentConfigSO : ScriptableObject
{
    public int foo;
}
