/*
 * Holds one agent's name and frequency text with an enabled flag, which the constructor always
 * sets true.
 */
using System;

[Serializable]
public class AgentTitle
{
    public string agentName = string.Empty;
    public string agentFrequency = string.Empty;
    public bool agentEnabled = true;

    public AgentTitle(string agtName, string agtFreq)
    {
        agentName = agtName;
        agentFrequency = agtFreq;
        agentEnabled = true;
    }
}
